/*
 * The colour skins a blog can choose; new settings name Green.
 */
namespace LiteBlog.Common.Entities
{
    public enum Skin
    {
        Red,
        Green,
        Blue,
        Gray
    }
}
