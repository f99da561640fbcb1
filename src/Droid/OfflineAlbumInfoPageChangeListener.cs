/*
 * Tells the album page whether its metadata is showing as the pager settles on a page. Any page
 * after the first sets AlbumMetadataIsVisible true, and the first sets it false. Either way, the
 * header title visibility is refreshed.
 */
namespace RalreLor.Droid
{
	public class OfflineAlbumInfoPageChangeListener : Java.Lang.Object, Android.Support.V4.View.ViewPager.IOnPageChangeListener
	{
		private OfflineAlbumPage albumpage;
		public OfflineAlbumInfoPageChangeListener(OfflineAlbumPage _albumpage)
		{
			albumpage = _albumpage;
		}

		public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
		{

		}

		public void OnPageScrollStateChanged(int state)
		{

		}

		public void OnPageSelected(int position)
		{
			if (position > 0)
			{
                albumpage.AlbumMetadataIsVisible = true;
				albumpage.UpdateHeaderTitleVisibility();
			}
			else
			{
                albumpage.AlbumMetadataIsVisible = false;
				albumpage.UpdateHeaderTitleVisibility();
			}
		}
	}
}
