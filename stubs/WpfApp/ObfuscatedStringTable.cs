// Stand-in for the obfuscator's runtime that the first commit's ColorItem, IconComboBoxItem,
// EQButton and Utils call (btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9 and
// cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT). It decodes nothing and holds none of the hidden
// strings: ol99ukmDA returns a token made from its number ("S" + number), so each dependency
// property registered under it gets a unique name; the integrity check answers "not tampered"
// and the initialisers do nothing.
namespace btFy13pd5uf4WC4h18
{
    internal static class kgbOBx7BanbFa22Hp9
    {
        internal static void CcHZl53jD()
        {
        }

        internal static string ol99ukmDA(int id)
        {
            return "S" + id;
        }

        internal static bool bej4IUP7F(int id)
        {
            return false;
        }
    }
}

namespace cJxwT5Abi5ieaPFhYb
{
    internal static class VGBw0HDkD6ecRxNgrT
    {
        internal static void JOehjfUzgW9hN()
        {
        }
    }
}
