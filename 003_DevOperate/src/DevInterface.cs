/*
 * Model numbers run from 0 upward, with None at -1. default(DevInterface) is therefore Old, not
 * None.
 */
namespace DevOperate
{
    public enum DevInterface
    {
        None = -1,
        Old = 0,
        MAP0808 = 1,
        DIF440 = 2,
        DAP = 3,
        NPA = 4,
        CAP = 5,
        GPA = 6,
        PA = 7,
        NPA2G = 8,
        DAPPRO = 9,
        G4P = 10,
        DA = 11
    }
    
}
