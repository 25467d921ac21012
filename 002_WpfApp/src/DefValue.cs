/*
 * Consecutive int constants from 0 to 47 that give positions in one fixed sequence. Most names
 * have an _Arrow partner one above them, so an item sits on an even value and its arrow on the
 * next odd value.
 */
namespace WpfApp
{
    public static class DefValue
    {
        public const int Home = 0;
        public const int Home_Arrow = 1;
        public const int Input = 2;
        public const int Input_Arrow = 3;
        public const int Afc = 4;
        public const int Afc_Arrow = 5;

        public const int AFC_EC_NC = 6;
        public const int AFC_EC_NC_Arrow = 7;
        public const int Ng = 8;
        public const int Ng_Arrow = 9;

        public const int EqInput = 10;
        public const int EqInput_Arrow = 11;
        public const int DeqInput = 12;
        public const int DeqInput_Arrow = 13;
        public const int DelayInput = 14;
        public const int DelayInput_Arrow = 15;
        public const int AGC = 16;
        public const int AGC_Arrow = 17;
        public const int CompInput = 18;
        public const int CompInput_Arrow = 19;
        public const int Extend = 20;
        public const int Extend_Arrow = 21;
        public const int FIRIn = 22;
        public const int FIRIn_Arrow = 23;


        public const int Auto = 24;
        public const int Auto_Arrow = 25;

        /// <summary>
        /// Matrix1 at 26 comes before Matrix at 28, so the numbers, not the name suffixes, give the
        /// order.
        /// </summary>
        public const int Matrix1 = 26;
        public const int Matrix1_Arrow = 27;

        public const int Matrix = 28;
        public const int Matrix_Arrow = 29;
        public const int FIROut = 30;
        public const int FIROut_Arrow = 31;
        public const int Matrix2 = 32;
        public const int Matrix2_Arrow = 33;
        public const int EqOut = 34;
        public const int EqOut_Arrow = 35;
        public const int DeqOut = 36;
        public const int DeqOut_Arrow = 37;
        public const int DelayOutput = 38;
        public const int DelayOutput_Arrow = 39;
        public const int CompOutput = 40;
        public const int CompOutput_Arrow = 41;
        public const int Limit = 42;
        public const int Limit_Arrow = 43;
        public const int Matrix3 = 44;
        public const int Matrix3_Arrow = 45;
        /// <summary>
        /// Apart from End, Output at 46 is the only name without an _Arrow partner.
        /// </summary>
        public const int Output = 46;

        /// <summary>
        /// End is 47, one past Output, which equals the number of values before it. It can
        /// therefore bound a loop over 0..46 or size an array that holds one entry for each.
        /// </summary>
        public const int End = 47;
    }
}
