/*
 * Says whether a hot key sits at the end (0) or the beginning (1).
 */
namespace RedBudWPF.Utility
{
    public enum HotKeyPos : int 
    {
        kHotKeyAtEnd,
        kHotKeyAtBegining
    };
}
