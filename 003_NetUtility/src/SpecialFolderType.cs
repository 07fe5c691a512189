/*
 * Gives each special folder an explicit int code, so a cast to or from int yields that number
 * whatever order the members are declared in.
 */
namespace NetUtility
{
    public enum SpecialFolderType : int
    {
        AdministrativeTools = 48,
        CommonAdministrativeTools = 47,
        ApplicationData = 26,
        CommonAppData = 35,
        CommonDocuments = 46,
        Cookies = 33,
        CreateFlag = 32768,
        History = 34,
        InternetCache = 32,
        LocalApplicationData = 28,
        MyPictures = 39,
        Personal = 5,
        ProgramFiles = 38,
        CommonProgramFiles = 43,
        System = 37,
        Windows = 36,
        Fonts = 20,
    }
}
