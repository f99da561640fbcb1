/*
 * Four enums: font weights from Thin to Black, normal or italic style, a kind of edit-field icon,
 * and four side positions.
 */
namespace RalreLor.Droid
{
    public enum SELBERIOFontWeight { Thin, ExtraLight, Light, Regular, Medium, SemiBold, Bold, ExtraBold, Black }

    public enum SELBERIOFontStyle { Normal, Italic }

    /// <summary>The icon SELBERIOUtility.SetEditTextIcon draws in a field.</summary>
    public enum SELBERIOIcon { None, Email, Password, Pincode, Username }

    public enum SELBERIOIconPosition { LeftSide, RightSide, TopSide, BottomSide }
}
