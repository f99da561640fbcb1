namespace RalreLor.Droid
{
	/// <summary>
	/// Pages after the first show the album metadata, so the header title follows the page.
	/// </summary>
	public class AlbumInfoPageChangeListener : Java.Lang.Object, Android.Support.V4.View.ViewPager.IOnPageChangeListener
	{
		private AlbumPage albumpage;
		public AlbumInfoPageChangeListener(AlbumPage _albumpage)
		{
			albumpage = _albumpage;
		}

		public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels) { }

		public void OnPageScrollStateChanged(int state) { }

		public void OnPageSelected(int position)
		{
			albumpage.AlbumMetadataIsVisible = position > 0;
			albumpage.UpdateHeaderTitleVisibility();
		}
	}
}
