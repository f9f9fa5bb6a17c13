/*
 * Bundle kinds: normal, advert, tokens or DLC, with Normal as the zero default.
 */
namespace Enums
{
    public enum BundleTypeEnum
    {
        Normal,
        Advert,
        Tokens,
        DLC,
    }
}
