/*
 * Declares three list kinds, Full, Testuj and source, and no other members.
 */
namespace Generate
{
    public enum ListTypeEnum
    {
        Full,
        Testuj,
        source
    }
}
