/*
 * Turns EQ band settings and high/low-pass stage settings into biquad coefficients, then evaluates
 * how they change level and phase across a log-spaced frequency axis. FilterCurve drives the work
 * and clears the output arrays first. Each band that isn't bypassed becomes one section through
 * Eqparam2BiquadCoeff and is evaluated by biquad_freqz. Each stage that isn't bypassed fills up to
 * four sections through HlpfParam2Coeff and is evaluated by HLPF_freqz. Biquad_Multipy_Sum then
 * adds each result into Mag and Phase. Every coefficient routine reads SAMPLING_RATE, and
 * biquad_point does all the evaluation, with b as the numerator and a as the denominator.
 */
using System;

namespace AppControl
{
    /// <summary>
    /// Computes biquad coefficients for EQ and high/low-pass stages at SAMPLING_RATE (96 kHz)
    /// and sums their responses in dB and degrees.
    /// </summary>
    public class BiquadCoeffCalc
    {
        /// <summary>
        /// One second-order section in powers of z^-1. biquad_point uses b0..b2 as the numerator
        /// and a0..a2 as the denominator, and it divides by the whole denominator, so a0 need not
        /// be 1. The peak, shelf and notch routines leave a0 unnormalised, while the pass and
        /// all-pass routines set it to 1.
        /// </summary>
        public struct tBiquadCoeff
        {
            public double a0;
            public double a1;
            public double a2;
            public double b0;
            public double b1;
            public double b2;
        }

        /// <summary>
        /// The suffix is the slope in dB per octave, which is 6 dB per filter order, so a 48DB type
        /// takes four second-order sections. HlpfParam2Coeff picks the family by value range, so
        /// the BW, BL and LW groups must stay contiguous and in this order.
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
        /// The family routines test only for ENUM_HPF; every other value, ENUM_LPF included, builds
        /// a low pass.
        /// </summary>
        public enum eHLPF
        {
            ENUM_HPF = 0,
            ENUM_LPF = 1
        }
        /// <summary>
        /// cFreq is in Hz. When bypass is true, FilterCurve leaves the stage out of the curve.
        /// </summary>
        public struct tHlpfParam
        {
            public eHLPF hlpf;
            public int cFreq;
            public eHLPFType filterType;
            public bool bypass;
        };
        /// <summary>
        /// filter needs HLPF_IIR_FILTER_NUM entries, because HlpfParam2Coeff resets four slots and
        /// the 48 dB types fill slots 0 to 3.
        /// </summary>
        public struct tHlpfCoeff
        {
            public tBiquadCoeff[] filter; //[HLPF_IIR_FILTER_NUM]
        };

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
            EQ_TYPE_BP,
            EQ_TYPE_BS,
            EQ_TYPE_NOTCH
        }

        /// <summary>
        /// gain is in dB for the peak and shelf types, and EQ_TYPE_PHASE reads it as a phase in
        /// degrees. The 1st-order, phase and elliptic types do not read Q.
        /// </summary>
        public struct tEqParam
        {
            public eEqType type;
            public int cFreq;
            public float gain;
            public float Q;
            public bool bypass;
        };

        public struct DSP_PeqParam
        {
            public tEqParam[] PeqParam;//[MAX_EQ_PER_CHANNEL]
        };

        public struct DSP_HlpParam
        {
            public tHlpfParam[] HlpParam;// [HLPF_IIR_FILTER_NUM]
        };

        /// <summary>
        /// Sections per high/low-pass stage; HLPF_freqz walks this many slots for every frequency
        /// point.
        /// </summary>
        public const ushort HLPF_IIR_FILTER_NUM = 4;

        /// <summary>
        /// Every coefficient routine and every response evaluation divides by this value, so w0 =
        /// 2π·cFreq/SAMPLING_RATE. For example, 2500 Hz gives w0 ≈ 0.1636 rad. Changing the value
        /// moves every curve.
        /// </summary>
        public uint SAMPLING_RATE = 96000;

        private double M_PI = Math.PI;
        public double c_PI = Math.PI;
        public float c_LOG_10;
        public float c_SQRT_2;

        public const float g = (float)0.2512;
        public const float gn2 = (float)(1.0767);
        public const float d1 = (float)1.1626;
        public const float d2 = (float)(1.0081);

        private double maxValue;
        private double minValue;
        private const ushort N = 10000;
        private double[] Mag_hlpf;
        private double[] Phase_hlpf;
        private double[] Mag_peq;
        private double[] Phase_peq;
        private double[] Output_Mag;
        private double[] Output_Phase;
        private tBiquadCoeff[] PEQbiquadCoeff;
        private tHlpfCoeff[] HLPFbiquadCoeff;

        //------------------------- RBJ Cookbook ---------------------//

        private void CalcPeakfilterCoeff(float cFreq, float gain, float Q, ref tBiquadCoeff biquad)
        {
            // amp is the square root of the linear gain. For −14.5 dB, amp = 10^−0.3625 ≈ 0.434,
            // and at cFreq the section reaches amp² ≈ 0.188, which is −14.5 dB.
            float amp = (float)Math.Pow(10, gain / 40.0);
            float w0 = (float)(2 * M_PI * cFreq / SAMPLING_RATE);
            float cosw0 = (float)Math.Cos(w0);
            float sinw0 = (float)Math.Sin(w0);
            // Q sets the width of the band. At 2500 Hz with Q 10, alpha ≈ 0.1629/20 ≈ 0.00814,
            // which gives a narrow peak.
            float alpha = (float)(sinw0 / (2 * Q));

            // bypass and gain == 0dB
            if ((gain >= 0.0009765f) || (gain <= -0.0009765f))
            {
                // amp appears only in the a0, a2, b0 and b2 terms, so amp < 1 cuts and amp > 1
                // boosts. Because a1 equals b1, at DC the numerator and denominator both sum to 2
                // − 2·cos w0, which gives 0 dB there.
                biquad.a0 = 1 + alpha / amp;
                biquad.a1 = -2 * cosw0;
                biquad.a2 = 1 - alpha / amp;
                biquad.b0 = 1 + alpha * amp;
                biquad.b1 = -2 * cosw0;
                biquad.b2 = 1 - alpha * amp;
            }
            else
            {
                // A gain within ±0.0009765 dB gives an identity section (0 dB and 0° everywhere),
                // the same values that BiquadCoeffInit writes.
                biquad.a0 = 1.0;
                biquad.a1 = 0.0;
                biquad.a2 = 0.0;
                biquad.b0 = 1.0;
                biquad.b1 = 0.0;
                biquad.b2 = 0.0;
            }
        }

        private void CalcLowShelfFilterCoeff(float cFreq, float gain, float Q, ref tBiquadCoeff biquad)
        {
            // This routine has no 0 dB shortcut, but gain 0 gives amp = 1. Then na0 equals nb0, a1
            // equals b1, and the section is flat. Q here shapes the shelf's transition rather than
            // a band width.
            float amp = (float)Math.Pow(10, gain / 40.0);
            float w0 = (float)(2 * M_PI * cFreq / SAMPLING_RATE);
            float cosw0 = (float)Math.Cos(w0);
            float sinw0 = (float)Math.Sin(w0);
            float sq = (float)(Math.Sqrt(amp) * sinw0 / Q); /* 2*sqrt(A)*alpha, alpha = sin(w0)/(2Q) */
            float na0 = (float)((amp + 1) + (amp - 1) * cosw0);
            float nb0 = (float)((amp + 1) - (amp - 1) * cosw0);

            // The denominator is built from na0 and the numerator from nb0 scaled by amp, which
            // puts the gain below cFreq and lets the response settle toward 0 dB above it.
            biquad.a0 = na0 + sq;
            biquad.a1 = -2 * ((amp - 1) + (amp + 1) * cosw0);
            biquad.a2 = na0 - sq;
            biquad.b0 = amp * (nb0 + sq);
            biquad.b1 = 2 * amp * ((amp - 1) - (amp + 1) * cosw0);
            biquad.b2 = amp * (nb0 - sq);

        }

        private void CalcHighShelfFilterCoeff(float cFreq, float gain, float Q, ref tBiquadCoeff biquad)
        {
            float amp = (float)Math.Pow(10, gain / 40.0);
            float w0 = (float)(2 * M_PI * cFreq / SAMPLING_RATE);
            float cosw0 = (float)Math.Cos(w0);
            float sinw0 = (float)Math.Sin(w0);

            float sq = (float)(Math.Sqrt(amp) * sinw0 / Q); /* 2*sqrt(A)*alpha, alpha = sin(w0)/(2Q) */
            // This mirrors the low shelf: the signs on the cos w0 terms change in na0, nb0, a1 and
            // b1, which moves the gain above cFreq and leaves low frequencies near 0 dB.
            float na0 = (float)((amp + 1) - (amp - 1) * cosw0);
            float nb0 = (float)((amp + 1) + (amp - 1) * cosw0);

            biquad.a0 = na0 + sq;
            biquad.a1 = 2 * ((amp - 1) - (amp + 1) * cosw0);
            biquad.a2 = na0 - sq;
            biquad.b0 = amp * (nb0 + sq);
            biquad.b1 = -2 * amp * ((amp - 1) + (amp + 1) * cosw0);
            biquad.b2 = amp * (nb0 - sq);
        }

        /// <summary>
        /// Both 1st-order wrappers take the frequency as an int and pass a damping of 1 to the
        /// shared bilinear routines. The Bessel code calls Calc1orderLPFCoeff and
        /// Calc1orderHPFCoeff directly when its frequency has been scaled to a float.
        /// </summary>
        private void Calc1orderLowPassFilterCoeff(int cFreq, ref tBiquadCoeff biquad)
        {
            float d = (float)(1.0); /* d: damping*/
            Calc1orderLPFCoeff(cFreq, d, ref biquad);
        }

        private void Calc1orderHighPassFilterCoeff(int cFreq, ref tBiquadCoeff biquad)
        {
            float d = (float)(1.0); /* d: damping*/

            Calc1orderHPFCoeff(cFreq, d, ref biquad);

        }


        // H(z) = (c + z^-1) / (1 + c·z^-1), c = (k - 1) / (k + 1), k = tan(w0/2): 0 dB everywhere,
        // phase 0 at DC, -90 degrees at cFreq, -180 at Nyquist.
        private void Calc1orderAllPassFilterCoeff(float cFreq, ref tBiquadCoeff biquad)
        {
            float w0 = (float)(2 * M_PI * cFreq / SAMPLING_RATE);
            float k = (float)Math.Tan(w0 / 2.0);

            biquad.a0 = 1.0;
            biquad.a1 = (k - 1.0) / (k + 1.0);
            biquad.a2 = 0.0;
            biquad.b0 = biquad.a1;
            biquad.b1 = 1.0;
            biquad.b2 = 0.0;
        }

        /// <summary>
        /// After the division by 1 + alpha, the numerator is the denominator reversed (b0 = a2, b1
        /// = a1, b2 = a0 = 1). The magnitude is therefore 1 at every frequency, and the phase
        /// passes ±180° at cFreq. A smaller Q spreads that phase turn over a wider band.
        /// </summary>
        private void Calc2orderAllPassFilterCoeff(float cFreq, float Q, ref tBiquadCoeff biquad)
        {
            float w0 = (float)(2 * M_PI * cFreq / SAMPLING_RATE);
            float cosw0 = (float)Math.Cos(w0);
            float sinw0 = (float)Math.Sin(w0);
            float alpha = (float)(sinw0 / (2 * Q));

            // b0 and b1 are set first because a1 and a2 copy them.
            biquad.b0 = (1 - alpha) / (1 + alpha);
            biquad.b1 = -2 * cosw0 / (1 + alpha);
            biquad.b2 = 1.0;
            biquad.a0 = 1.0;
            biquad.a1 = biquad.b1;
            biquad.a2 = biquad.b0;
        }
        private void Calc2orderLowPassFilterCoeff(float cFreq, float Q, ref tBiquadCoeff biquad)
        {
            // d = 1/Q, so Q 0.7071 gives d ≈ 1.414. After prewarping, the gain at cFreq equals Q:
            // 0.7071 is −3 dB and 0.5 is −6 dB.
            float d = (float)(1.0 / Q); /* d: damping*/
            // nc is w0 in radians; k = tan(nc/2) prewarps it, e.g. 1 kHz gives nc ≈ 0.0654 and
            // k ≈ 0.0327.
            float nc = (float)(2 * M_PI * cFreq / SAMPLING_RATE); /* Normalize cutoff frequency between 0 and 1. */
            float k = (float)Math.Tan(nc / 2.0); /* Prewarp the cutoff-frequency            */
            // With k ≈ 0.0327 and d ≈ 1.414, c ≈ 1 + 0.0462 + 0.0011 ≈ 1.0473.
            float c = (float)(1.0 + k * d + k * k); /* constant factor of the denominators */

            Calc2orderLPFCoeff(cFreq, k, c, ref biquad);
        }

        /// <summary>
        /// This uses the same k, d and c as the low pass, and only the numerator differs. A low
        /// pass and a high pass with the same cFreq and Q therefore both have gain Q at cFreq.
        /// </summary>
        private void Calc2orderHighPassFilterCoeff(float cFreq, float Q, ref tBiquadCoeff biquad)
        {
            float d = (float)(1.0 / Q); /* d: damping*/
            float nc = (float)(2 * M_PI * cFreq / SAMPLING_RATE); /* Normalize cutoff frequency between 0 and 1. */
            float k = (float)Math.Tan(nc / 2.0); /* Prewarp the cutoff-frequency            */
            float c = (float)(1.0 + k * d + k * k); /* constant factor of the denominators */

            Calc2orderHPFCoeff(cFreq, k, c, ref biquad);
        }

        /// <summary>
        /// Bilinear transform of 1/(1 + s): the numerator is k·(1 + z^−1) and the denominator is (1
        /// + k) + (k − 1)·z^−1, both divided by 1 + k. DC gain is 2k/2k = 1, Nyquist is a zero, and
        /// cFreq is −3 dB.
        /// </summary>
        private void Calc1orderLPFCoeff(float cFreq, float d, ref tBiquadCoeff biquad)
        {
            float nc = (float)(2 * M_PI * cFreq / SAMPLING_RATE); /* Normalize cutoff frequency between 0 and 1. */
            float k = (float)Math.Tan(nc / 2.0); /* Prewarp the cutoff-frequency            */
            float denominator_0 = (float)(1.0 + k);

            biquad.a0 = 1.0;
            biquad.a1 = (k - 1.0) / denominator_0;
            biquad.a2 = 0.0;
            biquad.b0 = k / denominator_0;
            biquad.b1 = k / denominator_0;
            biquad.b2 = 0.0;
        }

        /// <summary>
        /// The numerator is 1 − z^−1 over the same denominator. DC is a zero, and at Nyquist the
        /// gain is 2/((1 + k) − (k − 1)) = 1.
        /// </summary>
        private void Calc1orderHPFCoeff(float cFreq, float d, ref tBiquadCoeff biquad)
        {
            float nc = (float)(2 * M_PI * cFreq / SAMPLING_RATE); /* Normalize cutoff frequency between 0 and 1. */
            float k = (float)Math.Tan(nc / 2.0); /* Prewarp the cutoff-frequency            */
            float denominator_0 = (float)(1.0 + k);

            biquad.a0 = 1.0;
            biquad.a1 = (k - 1.0) / denominator_0;
            biquad.a2 = 0.0;
            biquad.b0 = 1.0 / denominator_0;
            biquad.b1 = -(1.0 / denominator_0);
            biquad.b2 = 0.0;

        }

        /// <summary>
        /// Every term is divided by c so that a0 is 1. The expression 2 + 2k² − c equals 1 − k·d +
        /// k². At DC the denominator terms sum to 4k²/c, the same as the numerator k²·(1 +
        /// z^−1)²/c, so the gain there is exactly 1.
        /// </summary>
        private void Calc2orderLPFCoeff(float cFreq, float k, float c, ref tBiquadCoeff biquad)
        {
            float denominator_0 = (float)(1.0 / c);
            float denominator_1 = (float)(2.0 * (k * k - 1.0) * denominator_0);

            biquad.a0 = 1.0;
            biquad.a1 = denominator_1;
            biquad.a2 = (2.0 + 2.0 * k * k - c) * denominator_0;
            biquad.b0 = k * k * denominator_0;
            biquad.b1 = 2.0 * biquad.b0;
            biquad.b2 = biquad.b0;
        }

        /// <summary>
        /// This has the same denominator as the low pass. At Nyquist the numerator (1 − z^−1)²/c
        /// gives 4/c and the denominator a0 − a1 + a2 also gives 4/c, so the gain there is 1.
        /// </summary>
        private void Calc2orderHPFCoeff(float cFreq, float k, float c, ref tBiquadCoeff biquad)
        {
            float denominator_0 = (float)(1.0 / c);
            float denominator_1 = (float)(2.0 * (k * k - 1.0) * denominator_0);


            biquad.a0 = 1.0;
            biquad.a1 = denominator_1;
            biquad.a2 = (2.0 + 2.0 * k * k - c) * denominator_0;
            biquad.b0 = 1.0 * denominator_0;
            biquad.b1 = -2.0 * biquad.b0;
            biquad.b2 = biquad.b0;
        }

        /// <summary>
        /// This is the constant 0 dB peak form: b0 = alpha and b2 = −alpha, over 1 + alpha, give 0
        /// dB at cFreq and zeros at DC and Nyquist.
        /// </summary>
        private void Calc2orderBandPassFilterCoeff(float cFreq, float Q, ref tBiquadCoeff biquad)
        {
            float w0 = (float)(2 * M_PI * cFreq / SAMPLING_RATE); /* Normalize cutoff frequency between 0 and 1. */
            float cos_w0 = (float)(Math.Cos(w0));
            float sin_w0 = (float)(Math.Sin(w0));
            float alpha = (float)(sin_w0 / (2 * Q)); /* alpha = sin ( w0 ) * sinh ( ln ( 2 ) * B * w0 / ( 2 * sin ( w0 ))) */

            // a0 first holds 1 + alpha so that the next five lines can divide by it. It is set to
            // 1 only at the end; setting it earlier would make those lines divide by 1 and change
            // the response.
            biquad.a0 = (float)(1 + alpha);
            biquad.a1 = (float)(-2.0f * cos_w0) / biquad.a0;
            biquad.a2 = (1.0f - alpha) / biquad.a0;
            biquad.b0 = 1.0f * alpha / biquad.a0;
            biquad.b1 = 0.0;
            biquad.b2 = -1.0f * alpha / biquad.a0;
            biquad.a0 = 1.0;
        }


        /// <summary>
        /// The numerator 1, −2·cos w0, 1 puts zeros at e^±jw0, so the gain at cFreq is zero, and a
        /// point landing exactly there shows −∞ dB in biquad_freqz. At DC the numerator and
        /// denominator both reduce to (2 − 2·cos w0)/(1 + alpha), giving 0 dB. a0 is divided by and
        /// then reset, as in the band pass.
        /// </summary>
        private void Calc2orderBandStopFilterCoeff(int cFreq, float Q, ref tBiquadCoeff biquad)
        {
            float w0 = (float)(2 * M_PI * cFreq / SAMPLING_RATE); /* Normalize cutoff frequency between 0 and 1. */
            float cos_w0 = (float)(Math.Cos(w0));
            float sin_w0 = (float)(Math.Sin(w0));
            float alpha = (float)(sin_w0 / (2 * Q)); /* alpha = sin ( w0 ) * sinh ( ln ( 2 ) * B * w0 / ( 2 * sin ( w0 ))) */

            biquad.a0 = (float)(1 + alpha);
            biquad.a1 = (float)(-2.0f * cos_w0) / biquad.a0;
            biquad.a2 = (1.0f - alpha) / biquad.a0;
            biquad.b0 = 1.0f / biquad.a0;
            biquad.b1 = (-2.0f * cos_w0) / biquad.a0;
            biquad.b2 = 1.0f / biquad.a0;
            biquad.a0 = 1.0;
        }

        // RBJ notch: zeros on the unit circle at w0, 0 dB away from it, -3 dB at the band edges
        // that Q sets.
        private void CalcNotchFilterCoeff(float cFreq, float Q, ref tBiquadCoeff biquad)
        {
            float w0 = (float)(2 * M_PI * cFreq / SAMPLING_RATE);
            float cos_w0 = (float)(Math.Cos(w0));
            float alpha = (float)(Math.Sin(w0) / (2 * Q));

            // Unlike the band stop, this routine keeps a0 = 1 + alpha. That works because
            // biquad_point divides by the whole denominator.
            biquad.a0 = 1 + alpha;
            biquad.a1 = -2 * cos_w0;
            biquad.a2 = 1 - alpha;
            biquad.b0 = 1.0f;
            biquad.b1 = -2 * cos_w0;
            biquad.b2 = 1.0f;
        }
        // A 1st-order all-pass (H(z) = (c + z^-1) / (1 + c·z^-1)) whose phase at cFreq is degree
        // (taken from the band's gain field): its phase there is w0 - 2·atan(sin w0 / (c + cos w0)).
        // 0 degrees gives c = 1, a flat 0 dB and 0 degrees.
        private void CalcPhaseFilterCoeff(float cFreq, float degree, ref tBiquadCoeff biquad)
        {
            // Unlike most routines here, this is computed in double. b0 and a1 both take c, so the
            // numerator is the denominator reversed and the magnitude stays 1.
            double w0 = 2 * M_PI * cFreq / SAMPLING_RATE;
            double c = Math.Sin(w0) / Math.Tan((w0 - degree * M_PI / 180.0) / 2.0) - Math.Cos(w0);

            biquad.b0 = c;
            biquad.b1 = 1.0f;
            biquad.b2 = 0.0f;
            biquad.a0 = 1.0f;
            biquad.a1 = c;
            biquad.a2 = 0.0f;
        }

        // The "elliptic" pass types are the 2nd-order Linkwitz-Riley section: two 1st-order
        // Butterworth filters in one biquad (Q 0.5), -6 dB at cFreq and 12 dB/oct beyond it.
        private void CalcEllipticLowPassFilterCoeff(float cFreq, ref tBiquadCoeff biquad)
        {
            Calc2orderLowPassFilterCoeff(cFreq, 0.5f, ref biquad);
        }

        private void CalcEllipticHighPassFilterCoeff(float cFreq, ref tBiquadCoeff biquad)
        {
            Calc2orderHighPassFilterCoeff(cFreq, 0.5f, ref biquad);
        }

        /// <summary>
        /// Chooses one coefficient routine by band type, and that routine overwrites biquad through
        /// ref. A type value outside eEqType matches no case and leaves biquad as it was; in
        /// FilterCurve that is the previous band's coefficients. The int cFreq converts implicitly
        /// where a routine takes a float.
        /// </summary>
        private void Eqparam2BiquadCoeff(tEqParam eq, ref tBiquadCoeff biquad)
        {
            //found type and cal coefficiency
            switch ((int)eq.type)
            {
                case (int)eEqType.EQ_TYPE_PEQ:
                    CalcPeakfilterCoeff(eq.cFreq, eq.gain, eq.Q, ref biquad);
                    break;
                case (int)eEqType.EQ_TYPE_LSLV:
                    CalcLowShelfFilterCoeff(eq.cFreq, eq.gain, eq.Q, ref biquad);
                    break;
                case (int)eEqType.EQ_TYPE_HSLV:
                    CalcHighShelfFilterCoeff(eq.cFreq, eq.gain, eq.Q, ref biquad);
                    break;
                case (int)eEqType.EQ_TYPE_1ORDER_AP:
                    Calc1orderAllPassFilterCoeff(eq.cFreq, ref biquad);
                    break;
                case (int)eEqType.EQ_TYPE_2PRDER_AP:
                    Calc2orderAllPassFilterCoeff(eq.cFreq, eq.Q, ref biquad);
                    break;
                case (int)eEqType.EQ_TYPE_PHASE: // We don't have value from endian, temporally
                    CalcPhaseFilterCoeff(eq.cFreq, eq.gain, ref biquad);
                    break;
                case (int)eEqType.EQ_TYPE_ELLIPTIC_LP:
                    CalcEllipticLowPassFilterCoeff(eq.cFreq, ref biquad);
                    break;
                case (int)eEqType.EQ_TYPE_ELLIPTIC_HP:
                    CalcEllipticHighPassFilterCoeff(eq.cFreq, ref biquad);
                    break;
                case (int)eEqType.EQ_TYPE_1ORDER_LP:
                    Calc1orderLowPassFilterCoeff(eq.cFreq, ref biquad);
                    break;
                case (int)eEqType.EQ_TYPE_1ORDER_HP:
                    Calc1orderHighPassFilterCoeff(eq.cFreq, ref biquad);
                    break;
                case (int)eEqType.EQ_TYPE_2ORDER_LP:
                    Calc2orderLowPassFilterCoeff(eq.cFreq, eq.Q, ref biquad);
                    break;
                case (int)eEqType.EQ_TYPE_2ORDER_HP:
                    Calc2orderHighPassFilterCoeff(eq.cFreq, eq.Q, ref biquad);
                    break;
                case (int)eEqType.EQ_TYPE_BP:
                    Calc2orderBandPassFilterCoeff(eq.cFreq, eq.Q, ref biquad);
                    break;
                case (int)eEqType.EQ_TYPE_BS:
                    Calc2orderBandStopFilterCoeff(eq.cFreq, eq.Q, ref biquad);
                    break;
                case (int)eEqType.EQ_TYPE_NOTCH:
                    CalcNotchFilterCoeff(eq.cFreq, eq.Q, ref biquad);
                    break;
            }
        }

        /// <summary>
        /// An order-n Butterworth filter is -3 dB at cFreq: its 2nd-order sections have the Qs
        /// 1 / (2·sin((2k - 1)·π / 2n)), k = 1 .. n/2 (Q1 = 0.7071 for n = 2), and 6 dB and 18 dB
        /// options take a 1st-order section in slot 3.
        /// </summary>
        private void CalcButterworthFilterCoeff(tHlpfParam hlpf, tBiquadCoeff[] biquad)
        {
            // Q1 is the n = 2 value, and Q3 = 1 pairs with the 1st-order section for n = 3. The 4,
            // 6 and 8 sets follow the summary formula; for n = 4, 1/(2·sin(π/8)) ≈ 1.3066 and
            // 1/(2·sin(3π/8)) ≈ 0.5412.
            float Q1 = (float)(0.7071 / 1);
            float Q3 = 1.0f;
            float Q4a = 0.5412f, Q4b = 1.3066f;
            float Q6a = 0.5176f, Q6b = 0.7071f, Q6c = 1.9319f;
            float Q8a = 0.5098f, Q8b = 0.6013f, Q8c = 0.9000f, Q8d = 2.5629f;

            // Sections fill slots from 3 downward. Slot order does not change the curve, because
            // HLPF_freqz multiplies magnitudes and adds phases. Any type outside the BW range
            // reaches default and leaves every slot as identity.
            switch ((int)hlpf.filterType)
            {
                case (int)eHLPFType.ENUM_HLPF_BW_6DB:
                    if (hlpf.hlpf == eHLPF.ENUM_HPF)
                        Calc1orderHighPassFilterCoeff(hlpf.cFreq, ref biquad[3]);
                    else
                        Calc1orderLowPassFilterCoeff(hlpf.cFreq, ref biquad[3]);
                    break;
                case (int)eHLPFType.ENUM_HLPF_BW_12DB:
                    if (hlpf.hlpf == eHLPF.ENUM_HPF)
                        Calc2orderHighPassFilterCoeff(hlpf.cFreq, Q1, ref biquad[2]);
                    else
                        Calc2orderLowPassFilterCoeff(hlpf.cFreq, Q1, ref biquad[2]);
                    break;
                case (int)eHLPFType.ENUM_HLPF_BW_18DB:
                    if (hlpf.hlpf == eHLPF.ENUM_HPF)
                    {
                        Calc1orderHighPassFilterCoeff(hlpf.cFreq, ref biquad[3]);
                        Calc2orderHighPassFilterCoeff(hlpf.cFreq, Q3, ref biquad[2]);
                    }
                    else
                    {
                        Calc1orderLowPassFilterCoeff(hlpf.cFreq, ref biquad[3]);
                        Calc2orderLowPassFilterCoeff(hlpf.cFreq, Q3, ref biquad[2]);
                    }
                    break;
                case (int)eHLPFType.ENUM_HLPF_BW_24DB:
                    if (hlpf.hlpf == eHLPF.ENUM_HPF)
                    {
                        Calc2orderHighPassFilterCoeff(hlpf.cFreq, Q4a, ref biquad[3]);
                        Calc2orderHighPassFilterCoeff(hlpf.cFreq, Q4b, ref biquad[2]);
                    }
                    else
                    {
                        Calc2orderLowPassFilterCoeff(hlpf.cFreq, Q4a, ref biquad[3]);
                        Calc2orderLowPassFilterCoeff(hlpf.cFreq, Q4b, ref biquad[2]);
                    }
                    break;
                case (int)eHLPFType.ENUM_HLPF_BW_36DB:
                    if (hlpf.hlpf == eHLPF.ENUM_HPF)
                    {
                        Calc2orderHighPassFilterCoeff(hlpf.cFreq, Q6a, ref biquad[3]);
                        Calc2orderHighPassFilterCoeff(hlpf.cFreq, Q6b, ref biquad[2]);
                        Calc2orderHighPassFilterCoeff(hlpf.cFreq, Q6c, ref biquad[1]);
                    }
                    else
                    {
                        Calc2orderLowPassFilterCoeff(hlpf.cFreq, Q6a, ref biquad[3]);
                        Calc2orderLowPassFilterCoeff(hlpf.cFreq, Q6b, ref biquad[2]);
                        Calc2orderLowPassFilterCoeff(hlpf.cFreq, Q6c, ref biquad[1]);
                    }
                    break;
                case (int)eHLPFType.ENUM_HLPF_BW_48DB:
                    if (hlpf.hlpf == eHLPF.ENUM_HPF)
                    {
                        Calc2orderHighPassFilterCoeff(hlpf.cFreq, Q8a, ref biquad[3]);
                        Calc2orderHighPassFilterCoeff(hlpf.cFreq, Q8b, ref biquad[2]);
                        Calc2orderHighPassFilterCoeff(hlpf.cFreq, Q8c, ref biquad[1]);
                        Calc2orderHighPassFilterCoeff(hlpf.cFreq, Q8d, ref biquad[0]);
                    }
                    else
                    {
                        Calc2orderLowPassFilterCoeff(hlpf.cFreq, Q8a, ref biquad[3]);
                        Calc2orderLowPassFilterCoeff(hlpf.cFreq, Q8b, ref biquad[2]);
                        Calc2orderLowPassFilterCoeff(hlpf.cFreq, Q8c, ref biquad[1]);
                        Calc2orderLowPassFilterCoeff(hlpf.cFreq, Q8d, ref biquad[0]);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Bessel filters normalised to -3 dB at cFreq: each 2nd-order section has its own Q and
        /// its own frequency, cFreq times F for a low pass and cFreq / F for a high pass (F from
        /// the roots of the reverse Bessel polynomial of the order, scaled so that the whole
        /// filter is -3 dB at cFreq).
        /// </summary>
        private void CalcBesselFilterCoeff(tHlpfParam hlpf, tBiquadCoeff[] biquad)
        {
            // For each order, each F scales one section's frequency and its Q sets that section's
            // damping. F3r scales the 1st-order section of the 18 dB type.
            float F2 = 1.2720f, Q2 = 0.5774f;
            float F3r = 1.3227f, F3 = 1.4476f, Q3 = 0.6910f;
            float F4a = 1.4302f, Q4a = 0.5219f, F4b = 1.6034f, Q4b = 0.8055f;
            float F6a = 1.6039f, Q6a = 0.5103f, F6b = 1.6892f, Q6b = 0.6112f, F6c = 1.9047f, Q6c = 1.0233f;
            float F8a = 1.7785f, Q8a = 0.5060f, F8b = 1.8321f, Q8b = 0.5596f, F8c = 1.9532f, Q8c = 0.7109f, F8d = 2.1887f, Q8d = 1.2257f;


            switch ((int)hlpf.filterType)
            {
                // The 6 dB type is the plain 1st-order section at cFreq, which is already −3 dB
                // there, so it needs no F.
                case (int)eHLPFType.ENUM_HLPF_BL_6DB:
                    if (hlpf.hlpf == eHLPF.ENUM_HPF)
                        Calc1orderHighPassFilterCoeff(hlpf.cFreq, ref biquad[3]);
                    else
                        Calc1orderLowPassFilterCoeff(hlpf.cFreq, ref biquad[3]);
                    break;
                // Dividing the int cFreq by a float gives a float frequency. A 1000 Hz low pass
                // puts its section at 1272 Hz, and a 1000 Hz high pass puts it at about 786.2 Hz.
                case (int)eHLPFType.ENUM_HLPF_BL_12DB:
                    if (hlpf.hlpf == eHLPF.ENUM_HPF)
                        Calc2orderHighPassFilterCoeff(hlpf.cFreq / F2, Q2, ref biquad[2]);
                    else
                        Calc2orderLowPassFilterCoeff(hlpf.cFreq * F2, Q2, ref biquad[2]);
                    break;
                case (int)eHLPFType.ENUM_HLPF_BL_18DB:
                    if (hlpf.hlpf == eHLPF.ENUM_HPF)
                    {
                        // The 1st-order routines are called directly because the int-frequency
                        // wrappers cannot take the scaled float frequency; the 1 is their damping
                        // argument.
                        Calc1orderHPFCoeff(hlpf.cFreq / F3r, 1, ref biquad[3]);
                        Calc2orderHighPassFilterCoeff(hlpf.cFreq / F3, Q3, ref biquad[2]);
                    }
                    else
                    {
                        Calc1orderLPFCoeff(hlpf.cFreq * F3r, 1, ref biquad[3]);
                        Calc2orderLowPassFilterCoeff(hlpf.cFreq * F3, Q3, ref biquad[2]);
                    }
                    break;
                case (int)eHLPFType.ENUM_HLPF_BL_24DB:
                    if (hlpf.hlpf == eHLPF.ENUM_HPF)
                    {
                        Calc2orderHighPassFilterCoeff(hlpf.cFreq / F4a, Q4a, ref biquad[3]);
                        Calc2orderHighPassFilterCoeff(hlpf.cFreq / F4b, Q4b, ref biquad[2]);
                    }
                    else
                    {
                        Calc2orderLowPassFilterCoeff(hlpf.cFreq * F4a, Q4a, ref biquad[3]);
                        Calc2orderLowPassFilterCoeff(hlpf.cFreq * F4b, Q4b, ref biquad[2]);
                    }
                    break;
                case (int)eHLPFType.ENUM_HLPF_BL_36DB:
                    if (hlpf.hlpf == eHLPF.ENUM_HPF)
                    {
                        Calc2orderHighPassFilterCoeff(hlpf.cFreq / F6a, Q6a, ref biquad[3]);
                        Calc2orderHighPassFilterCoeff(hlpf.cFreq / F6b, Q6b, ref biquad[2]);
                        Calc2orderHighPassFilterCoeff(hlpf.cFreq / F6c, Q6c, ref biquad[1]);
                    }
                    else
                    {
                        Calc2orderLowPassFilterCoeff(hlpf.cFreq * F6a, Q6a, ref biquad[3]);
                        Calc2orderLowPassFilterCoeff(hlpf.cFreq * F6b, Q6b, ref biquad[2]);
                        Calc2orderLowPassFilterCoeff(hlpf.cFreq * F6c, Q6c, ref biquad[1]);
                    }
                    break;
                case (int)eHLPFType.ENUM_HLPF_BL_48DB:
                    if (hlpf.hlpf == eHLPF.ENUM_HPF)
                    {
                        Calc2orderHighPassFilterCoeff(hlpf.cFreq / F8a, Q8a, ref biquad[3]);
                        Calc2orderHighPassFilterCoeff(hlpf.cFreq / F8b, Q8b, ref biquad[2]);
                        Calc2orderHighPassFilterCoeff(hlpf.cFreq / F8c, Q8c, ref biquad[1]);
                        Calc2orderHighPassFilterCoeff(hlpf.cFreq / F8d, Q8d, ref biquad[0]);
                    }
                    else
                    {
                        Calc2orderLowPassFilterCoeff(hlpf.cFreq * F8a, Q8a, ref biquad[3]);
                        Calc2orderLowPassFilterCoeff(hlpf.cFreq * F8b, Q8b, ref biquad[2]);
                        Calc2orderLowPassFilterCoeff(hlpf.cFreq * F8c, Q8c, ref biquad[1]);
                        Calc2orderLowPassFilterCoeff(hlpf.cFreq * F8d, Q8d, ref biquad[0]);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// A Linkwitz-Riley filter of order 2n is two order-n Butterworth filters in cascade, -6 dB
        /// at cFreq: 12 dB is the "elliptic" section (two 1st-order), 24 dB two Q2 sections, 36 dB
        /// that section and two Q3 sections, 48 dB the Q4a and Q4b sections twice (slots 3 to 0).
        /// </summary>
        private void CalcLinkwitzFilterCoeff(tHlpfParam hlpf, tBiquadCoeff[] biquad)
        {
            // These are the Butterworth Qs for orders 2, 3 and 4. Using each section twice squares
            // that Butterworth response.
            float Q2 = 0.7071f, Q3 = 1.0f, Q4a = 0.5412f, Q4b = 1.3066f;

            switch ((int)hlpf.filterType)
            {
                case (int)eHLPFType.ENUM_HLPF_LW_12DB:
                    if (hlpf.hlpf == eHLPF.ENUM_HPF)
                        CalcEllipticHighPassFilterCoeff(hlpf.cFreq, ref biquad[2]);
                    else
                        CalcEllipticLowPassFilterCoeff(hlpf.cFreq, ref biquad[2]);
                    break;
                // Each Q 0.7071 section is −3 dB at cFreq, so the pair gives −6 dB.
                case (int)eHLPFType.ENUM_HLPF_LW_24DB:
                    if (hlpf.hlpf == eHLPF.ENUM_HPF)
                    {
                        Calc2orderHighPassFilterCoeff(hlpf.cFreq, Q2, ref biquad[3]);
                        Calc2orderHighPassFilterCoeff(hlpf.cFreq, Q2, ref biquad[2]);
                    }
                    else
                    {
                        Calc2orderLowPassFilterCoeff(hlpf.cFreq, Q2, ref biquad[3]);
                        Calc2orderLowPassFilterCoeff(hlpf.cFreq, Q2, ref biquad[2]);
                    }
                    break;
                // The elliptic section has gain 0.5 (−6 dB) at cFreq, and each Q 1 section has
                // gain 1 (0 dB) there, so the stage totals −6 dB.
                case (int)eHLPFType.ENUM_HLPF_LW_36DB:
                    if (hlpf.hlpf == eHLPF.ENUM_HPF)
                    {
                        CalcEllipticHighPassFilterCoeff(hlpf.cFreq, ref biquad[3]);
                        Calc2orderHighPassFilterCoeff(hlpf.cFreq, Q3, ref biquad[2]);
                        Calc2orderHighPassFilterCoeff(hlpf.cFreq, Q3, ref biquad[1]);
                    }
                    else
                    {
                        CalcEllipticLowPassFilterCoeff(hlpf.cFreq, ref biquad[3]);
                        Calc2orderLowPassFilterCoeff(hlpf.cFreq, Q3, ref biquad[2]);
                        Calc2orderLowPassFilterCoeff(hlpf.cFreq, Q3, ref biquad[1]);
                    }
                    break;
                // At cFreq, the Q4a section gives about −5.33 dB and the Q4b section about +2.32
                // dB, so each pair gives about −3.01 dB and the four sections give about −6.02 dB.
                case (int)eHLPFType.ENUM_HLPF_LW_48DB:
                    if (hlpf.hlpf == eHLPF.ENUM_HPF)
                    {
                        Calc2orderHighPassFilterCoeff(hlpf.cFreq, Q4a, ref biquad[3]);
                        Calc2orderHighPassFilterCoeff(hlpf.cFreq, Q4a, ref biquad[2]);
                        Calc2orderHighPassFilterCoeff(hlpf.cFreq, Q4b, ref biquad[1]);
                        Calc2orderHighPassFilterCoeff(hlpf.cFreq, Q4b, ref biquad[0]);
                    }
                    else
                    {
                        Calc2orderLowPassFilterCoeff(hlpf.cFreq, Q4a, ref biquad[3]);
                        Calc2orderLowPassFilterCoeff(hlpf.cFreq, Q4a, ref biquad[2]);
                        Calc2orderLowPassFilterCoeff(hlpf.cFreq, Q4b, ref biquad[1]);
                        Calc2orderLowPassFilterCoeff(hlpf.cFreq, Q4b, ref biquad[0]);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// hlpfCoeff is a struct passed by value, but its filter field is an array reference, so
        /// the resets and the family routines write into the caller's array. Types are routed by
        /// value range: 0–5 Butterworth, 6–11 Bessel, and anything above 11 Linkwitz, where values
        /// past 15 fall to default and keep the identity slots.
        /// </summary>
        private void HlpfParam2Coeff(tHlpfParam hlpf, tHlpfCoeff hlpfCoeff)
        {

            int eType = (int)hlpf.filterType;

            // Every slot starts as a pass-through, so a stage holds only the sections it fills.
            for (int i = 0; i < 4; i++)
            {
                BiquadCoeffInit(ref hlpfCoeff.filter[i]);
            }
            // eHLPF values are 0 and 1, so this test always passes with defined values.
            if ((int)hlpf.hlpf <= 3)
            {
                if (hlpf.filterType <= eHLPFType.ENUM_HLPF_BW_48DB)
                    CalcButterworthFilterCoeff(hlpf, hlpfCoeff.filter);
                else if (hlpf.filterType <= eHLPFType.ENUM_HLPF_BL_48DB)
                    CalcBesselFilterCoeff(hlpf, hlpfCoeff.filter);
                else
                    CalcLinkwitzFilterCoeff(hlpf, hlpfCoeff.filter);
            }
        }

        //----------------------------Freqz stuff-----------------------------//

        private void BiquadCoeffInit(ref tBiquadCoeff biquad)
        {
            // HLPF_freqz recognises exactly these six values as an untouched slot.
            biquad.a0 = 1.0;
            biquad.a1 = 0.0;
            biquad.a2 = 0.0;
            biquad.b0 = 1.0;
            biquad.b1 = 0.0;
            biquad.b2 = 0.0;
        }


        /********************calculates polinomial value**********************/
        // Linear magnitude and phase (radians) of one section at w = 2π·f/fs:
        // H = (b0 + b1·e^-jw + b2·e^-2jw) / (a0 + a1·e^-jw + a2·e^-2jw).
        private void biquad_point(tBiquadCoeff biquad, double w, out double mag, out double phase)
        {
            // e^−jw = cos w − j·sin w, so the real parts take cosines and the imaginary parts take
            // negated sines.
            double reN = biquad.b0 + biquad.b1 * Math.Cos(w) + biquad.b2 * Math.Cos(2 * w);
            double imN = -(biquad.b1 * Math.Sin(w) + biquad.b2 * Math.Sin(2 * w));
            double reD = biquad.a0 + biquad.a1 * Math.Cos(w) + biquad.a2 * Math.Cos(2 * w);
            double imD = -(biquad.a1 * Math.Sin(w) + biquad.a2 * Math.Sin(2 * w));

            mag = Math.Sqrt((reN * reN + imN * imN) / (reD * reD + imD * imD));
            // The phase is the angle of N·conj(D), whose imaginary part is imN·reD − reN·imD and
            // whose real part is reN·reD + imN·imD. Atan2 therefore gives the section's phase
            // within ±π.
            phase = Math.Atan2(imN * reD - reN * imD, reN * reD + imN * imD);
        }

        /// <summary>
        /// Mag and Phase must be at least as long as Freq. Every entry is overwritten, so they need
        /// no clearing. A zero magnitude makes Math.Log10 return negative infinity dB.
        /// </summary>
        private void biquad_freqz(tBiquadCoeff biquad, double[] Freq, double[] Mag, double[] Phase)
        {
            for (int k = 0; k < Freq.Length; k++)
            {
                biquad_point(biquad, 2 * c_PI * Freq[k] / SAMPLING_RATE, out double mag, out double phase);
                Mag[k] = 20.0 * Math.Log10(mag);
                Phase[k] = phase * (180 / c_PI);
            }
        }

        /// <summary>
        /// The linear magnitudes of the active slots are multiplied and their phases are added in
        /// radians, then converted once to dB and degrees. The stage phase is not folded back to
        /// ±180°, so with four slots it can reach 720° in size. If every slot is identity, the
        /// stage gives 0 dB and 0°.
        /// </summary>
        private void HLPF_freqz(tHlpfParam hlpf, tBiquadCoeff[] hlpfcoeff, double[] Freq, double[] Mag, double[] Phase)
        {
            int count;
            double temp, k_sum;

            for (int k = 0; k < Freq.Length; k++)
            {
                // The product and the phase sum restart at every frequency point.
                temp = 1.0f;
                k_sum = 0.0f;

                for (count = 0; count < HLPF_IIR_FILTER_NUM; count++)
                {
                    // Untouched (identity) slots pass the signal unchanged.
                    if ((hlpfcoeff[count].a0 == 1.0f) && (hlpfcoeff[count].a1 == 0.0f) && (hlpfcoeff[count].a2 == 0.0f) &&
                         (hlpfcoeff[count].b0 == 1.0f) && (hlpfcoeff[count].b1 == 0.0f) && (hlpfcoeff[count].b2 == 0.0f))
                    {
                        // An identity slot has magnitude 1 and phase 0, so skipping it leaves the
                        // product and sum unchanged.
                        continue;
                    }
                    biquad_point(hlpfcoeff[count], 2 * c_PI * Freq[k] / SAMPLING_RATE, out double mag, out double phase);

                    temp *= mag;
                    k_sum += phase;
                }

                Mag[k] = 20 * Math.Log10(temp);
                Phase[k] = (k_sum) * (180.0 / c_PI);
            }
        }


        /// <summary>
        /// Adding dB values multiplies linear gains, so accumulating each stage here gives the
        /// response of the whole cascade; phases in degrees add the same way. The loop runs over
        /// InFilter_Mag's length, so the output arrays must be at least that long.
        /// </summary>
        private void Biquad_Multipy_Sum(double[] OutFilter_Mag, double[] OutFilter_Phase, double[] InFilter_Mag, double[] InFilter_Phase)
        {
            for (int k = 0; k < InFilter_Mag.Length; k++)
            {
                OutFilter_Mag[k] += InFilter_Mag[k];
                OutFilter_Phase[k] += InFilter_Phase[k];
            }
        }


        /// <summary>
        /// Mag and Phase must hold at least pixel entries; they are zeroed first so results from a
        /// previous call are not added to. Point k lies at minHz·(maxHz/minHz)^(k/pixel), a log axis.
        /// </summary>
        public void FilterCurve(tEqParam[] peq, int peq_size, tHlpfParam[] hlpf, int hlp_size, double[] Mag, double[] Phase, int pixel, double minHz = 20, double maxHz = 20000)
        {
            int i, k;
            double[] Freq = new double[pixel];
            // The work arrays are sized to pixel, and every stage's freqz call overwrites TempMag
            // and TempPhase before they are added, so they need no clearing between stages.
            double[] TempMag = new double[pixel];
            double[] TempPhase = new double[pixel];
            tBiquadCoeff biquadcoeff = new tBiquadCoeff();
            tHlpfCoeff hlpfcoeff = new tHlpfCoeff();
            // One coefficient buffer is reused for every high/low-pass stage; HlpfParam2Coeff
            // resets its slots first.
            hlpfcoeff.filter = new tBiquadCoeff[HLPF_IIR_FILTER_NUM];
            for (k = 0; k < pixel; k++)
            {
                Mag[k] = 0.0f;
                Phase[k] = 0.0f;
                TempMag[k] = 0.0f;
                TempPhase[k] = 0.0f;
                // With the defaults, k = 0 gives 20 Hz and k = pixel/2 gives 20·1000^0.5 ≈ 632.5
                // Hz. The last point lies just below maxHz because k stops at pixel − 1.
                Freq[k] = minHz * Math.Pow(maxHz / minHz, (double)k / pixel);
            }

            // peq_size and hlp_size set how many entries are read, so neither may exceed its
            // array's length. EQ bands are processed first, but the sum does not depend on that
            // order.
            for (k = 0; k < peq_size; k++)
            {
                if (peq[k].bypass == true) // if this eq is disabled, it will not display.
                    continue;
                // biquadcoeff is shared by all bands, and each call overwrites it for any listed
                // type.
                Eqparam2BiquadCoeff(peq[k], ref biquadcoeff);
                biquad_freqz(biquadcoeff, Freq, TempMag, TempPhase);
                Biquad_Multipy_Sum(Mag, Phase, TempMag, TempPhase);
            }

            for (k = 0; k < hlp_size; k++)
            {
                if (hlpf[k].bypass == true) // if this eq is disabled, it will not display.
                    continue;
                HlpfParam2Coeff(hlpf[k], hlpfcoeff);
                HLPF_freqz(hlpf[k], hlpfcoeff.filter, Freq, TempMag, TempPhase);
                Biquad_Multipy_Sum(Mag, Phase, TempMag, TempPhase);
            }

        }

        /// <summary>
        /// Builds one LW_48DB low pass at 2500 Hz and a −14.5 dB peak with Q 10 at the same
        /// frequency. bypass defaults to false, so both are counted. Near 2500 Hz the curve is
        /// about −6 dB from the stage plus −14.5 dB from the peak, about −20.5 dB in all. The
        /// 10000-entry arrays match pixel.
        /// </summary>
        private int main()
        {
            int i;
            double[] Mag = new double[10000];
            double[] Phase = new double[10000];
            tHlpfParam[] hlpf = new tHlpfParam[1];
            tEqParam[] peq = new tEqParam[1];

            hlpf[0].filterType = eHLPFType.ENUM_HLPF_LW_48DB;
            hlpf[0].cFreq = 2500;
            hlpf[0].hlpf = eHLPF.ENUM_LPF;

            peq[0].type = eEqType.EQ_TYPE_PEQ;
            peq[0].cFreq = 2500;
            peq[0].gain = -14.5f;
            peq[0].Q = 10.0f;

            FilterCurve(peq, 1, hlpf, 1, Mag, Phase, 10000);
            return 1;
        }
    }

}
