/*
 * Holds the settings of a filter chain and turns them into a frequency-response curve. The
 * settings are parametric bands in eqs and high- or low-pass stages in hlpf. FilterCurve copies
 * both arrays element by element into BiquadCoeffCalc's parallel types, casting each enum by its
 * numeric value. It then hands that class SAMPLING_RATE, the two counts, and new mag and pha
 * arrays of N entries. Callers set N, SAMPLING_RATE, eqs and hlpf first, call FilterCurve, then
 * read mag and pha.
 */
using System;
using AppControl;

namespace WpfApp.Operation
{
    public class EQAlgorithm
    {
        public struct DSP_PeqParam
        {
            public tEqParam[] PeqParam;
        }
        public struct DSP_HlpParam
        {
            public tHlpfParam[] HlpParam;
        }

        /// <summary>
        /// Members are numbered from 0 in this order, and FilterCurve converts a type by that
        /// number alone, so inserting, removing or reordering a member here maps bands onto a
        /// different BiquadCoeffCalc type.
        /// </summary>
        public enum eEqType
        {
            EQ_TYPE_PEQ = 0,
            EQ_TYPE_LSLV,
            EQ_TYPE_HSLV,
            EQ_TYPE_1ORDER_AP,
            EQ_TYPE_2PRDER_AP,
            EQ_TYPE_PHASE,
            EQ_TYPE_ELLIPTIC_LP,
            EQ_TYPE_ELLIPTIC_HP,
            EQ_TYPE_1ORDER_LP,
            EQ_TYPE_1ORDER_HP,
            EQ_TYPE_2ORDER_LP,
            EQ_TYPE_2ORDER_HP,
            EQ_TYPE_BP,         //带通滤波器
            EQ_TYPE_BS,         //带阻滤波器
            EQ_TYPE_NOTCH       //陷波器
        }
        private int PEQ_NUM { get; }
        private int HLPF_NUM { get; }
        /// <summary>
        /// One parametric band; FilterCurve copies all five fields one to one, so a band with
        /// bypass set still takes its place in the array and in the count passed on.
        /// </summary>
        public struct tEqParam
        {
            public int cFreq;          //圆心频率
            public float gain;          //增益dB，-12~12dB,high pass/low pass无增益
            public float Q;             //带宽
            public eEqType type;        //选择均衡器的类型
            public bool bypass;
        }
        /// <summary>
        /// Selects which side a tHlpfParam stage cuts, high-pass (0) or low-pass (1), and is cast
        /// by number like the other enums.
        /// </summary>
        public enum eHLPF
        {
            ENUM_HPF = 0,
            ENUM_LPF
        };
        /// <summary>
        /// Filter family and slope in one value: BW and BL come in steps from 6 to 48 dB, LW only
        /// from 12 to 48, giving sixteen members numbered 0 to 15 that FilterCurve casts by number.
        /// </summary>
        public enum eHLPFType
        {
            ENUM_HLPF_BW_6DB = 0,
            ENUM_HLPF_BW_12DB,
            ENUM_HLPF_BW_18DB,
            ENUM_HLPF_BW_24DB,
            ENUM_HLPF_BW_36DB,
            ENUM_HLPF_BW_48DB,
            ENUM_HLPF_BL_6DB,
            ENUM_HLPF_BL_12DB,
            ENUM_HLPF_BL_18DB,
            ENUM_HLPF_BL_24DB,
            ENUM_HLPF_BL_36DB,
            ENUM_HLPF_BL_48DB,
            ENUM_HLPF_LW_12DB,
            ENUM_HLPF_LW_24DB,
            ENUM_HLPF_LW_36DB,
            ENUM_HLPF_LW_48DB
        }
        /// <summary>
        /// One high- or low-pass stage; its four fields are copied unchanged into
        /// BiquadCoeffCalc.tHlpfParam.
        /// </summary>
        public struct tHlpfParam
        {
            public eHLPF hlpf;
            public int cFreq;           // HLPF
            public eHLPFType filterType;
            public bool bypass;
        }
        public struct tBiquadCoeff
        {
            public double a0, a1, a2;
            public double b0, b1, b2;
        }
        public struct tHlpfCoeff
        {
            public tBiquadCoeff[] filter;
        }

        /// <summary>
        /// Point count of the curve; FilterCurve sizes mag and pha with it and passes it on, so it
        /// must be zero or more, and zero gives empty arrays.
        /// </summary>
        public int N;
        public UInt32 SAMPLING_RATE;
        private double maxValue, minValue;
        /// <summary>
        /// Must be non-null when FilterCurve runs, since Array.ConvertAll throws
        /// ArgumentNullException on a null array; an empty array passes a count of 0.
        /// </summary>
        public tEqParam[] eqs;
        public tHlpfParam[] hlpf;
        private double[] Mag_hlpf;
        private double[] Phase_hlpf;
        private double[] Mag_peq;
        private double[] Phase_peq;
        /// <summary>
        /// Replaced by a new array on every FilterCurve call, so a reference kept from an earlier
        /// call still holds the earlier curve.
        /// </summary>
        public double[] mag;
        public double[] pha;
        public float c_SQRT_2;
        public float c_LOG_10;
        private double[] Output_Mag;
        private double[] Output_Phase;
        private tBiquadCoeff[] PEQbiquadCoeff;
        private tHlpfCoeff[] HLPFbiquadCoeff;

        private void CalcPeakfilterCoeff(float cFreq, float gain, float Q, ref tBiquadCoeff biquad)
        {
        }
        private void CalcLowShelfFilterCoeff(int cFreq, float gain, float Q, ref tBiquadCoeff biquad)
        {
        }
        private void CalcHighShelfFilterCoeff(int cFreq, float gain, float Q, ref tBiquadCoeff biquad)
        {
        }

        private void Calc1orderLowPassFilterCoeff(int cFreq, ref tBiquadCoeff biquad)
        {
        }
        private void Calc1orderHighPassFilterCoeff(int cFreq, ref tBiquadCoeff biquad)
        {
        }

        private void Calc1orderAllPassFilterCoeff(float cFreq, ref tBiquadCoeff biquad)
        {
        }
        private void Calc2orderAllPassFilterCoeff(float cFreq, float Q, ref tBiquadCoeff biquad)
        {
        }
        private void Calc2orderLowPassFilterCoeff(float cFreq, float Q, ref tBiquadCoeff biquad)
        {
        }
        private void Calc2orderHighPassFilterCoeff(float cFreq, float Q, ref tBiquadCoeff biquad)
        {
        }
        private void Calc1orderLPFCoeff(float cFreq, float d, ref tBiquadCoeff biquad)
        {
        }
        private void Calc1orderHPFCoeff(float cFreq, float d, ref tBiquadCoeff biquad)
        {
        }
        private void Calc2orderLPFCoeff(float cFreq, float k, float c, ref tBiquadCoeff biquad)
        {
        }
        private void Calc2orderHPFCoeff(float cFreq, float k, float c, ref tBiquadCoeff biquad)
        {
        }

        private void Calc2orderBandPassFilterCoeff(float cFreq, float Q, ref tBiquadCoeff biquad)
        {
        }
        private void Calc2orderBandStopFilterCoeff(int cFreq, float Q, ref tBiquadCoeff biquad)
        {
        }
        private void CalcNotchFilterCoeff(float cFreq, float Q, ref tBiquadCoeff biquad)
        {
        }
        private void CalcPhaseFilterCoeff(float cFreq, float degree, ref tBiquadCoeff biquad)
        {
        }
        private void CalcEllipticLowPassFilterCoeff(float cFreq, ref tBiquadCoeff biquad)
        {
        }
        private void CalcEllipticHighPassFilterCoeff(float cFreq, ref tBiquadCoeff biquad)
        {
        }

        private void Eqparam2BiquadCoeff(tEqParam eq, ref tBiquadCoeff biquad)
        {
        }

        private void CalcButterworthFilterCoeff(tHlpfParam hlpf, ref tBiquadCoeff[] biquad)
        {
        }
        //Bessel滤波器
        private static int bessels(int n, int fc, UInt32 fs, int type, double[,] sos)
        {
            return 0;
        }
        private void CalcBesselFilterCoeff(tHlpfParam hlpf, ref tBiquadCoeff[] biquad)
        {
        }
        //Linkwitz-Riley滤波器
        private void CalcLinkwitzFilterCoeff(tHlpfParam hlpf, ref tBiquadCoeff[] biquad)
        {
        }

        private void HlpfParam2Coeff(tHlpfParam hlpf, ref tHlpfCoeff hlpfCoeff)
        {
        }

        private void BiquadCoeffInit(ref tBiquadCoeff biquad)
        {
        }

        private void biquad_freqz(tBiquadCoeff biquad, double[] Mag, double[] Phase)
        {
        }
        private void HLPF_freqz(tHlpfParam hlpf, tBiquadCoeff[] hlpfcoeff, double[] Mag, double[] Phase)
        {
        }
        private void Biquad_Multipy_Sum(double[] OutFilter_Mag, double[] OutFilter_Phase,
                                                double[] InFilter_Mag, double[] InFilter_Phase)
        {
        }

        //通过所有已知条件计算出最终的滤波后曲线
        public void FilterCurve()
        {
            // The math stands once, in BiquadCoeffCalc; the enums share its order.
            mag = new double[N];
            pha = new double[N];
            // ConvertAll builds new arrays of copied structs, so BiquadCoeffCalc cannot alter the
            // elements of eqs or hlpf; with 3 bands and 2 stages it receives arrays of 3 and 2 and
            // the counts 3 and 2.
            new BiquadCoeffCalc { SAMPLING_RATE = SAMPLING_RATE }.FilterCurve(
                Array.ConvertAll(eqs, e => new BiquadCoeffCalc.tEqParam { type = (BiquadCoeffCalc.eEqType)e.type, cFreq = e.cFreq, gain = e.gain, Q = e.Q, bypass = e.bypass }), eqs.Length,
                Array.ConvertAll(hlpf, h => new BiquadCoeffCalc.tHlpfParam { hlpf = (BiquadCoeffCalc.eHLPF)h.hlpf, cFreq = h.cFreq, filterType = (BiquadCoeffCalc.eHLPFType)h.filterType, bypass = h.bypass }), hlpf.Length,
                mag, pha, N);
        }

        private int main() { return 0; }
    }
}
