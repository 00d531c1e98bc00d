/*
 * DocumentWeb is an alias of HelpTest: both equal 0, so either name may print.
 */
namespace ObvaTec.Common.Model
{
    public enum HelpModuleType
    {
        HelpTest,
        DocumentWeb = HelpTest
    }
}
