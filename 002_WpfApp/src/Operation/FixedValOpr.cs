/*
 * Static lookups for gain limits (GetMaxU), default routing matrices, and fixed, default, maximum
 * and minimum parameter values, keyed by strings and channel registers. Every method ignores its
 * arguments and returns null, 0.0 or a zero decimal.
 */
using DevOperate;
using System;
using System.Collections.Generic;

namespace WpfApp.Operation
{
    public class FixedValOpr
    {
        /// <summary>
        /// 获取增益最大值
        /// </summary>
        public static Dictionary<string, double> GetMaxU(int R0, int R1, int R2, int R3)
        {
            return null;
        }

        private static double NewGetMaxU(int R,string chan)
        {
            return 0.0;
        }

        /// <summary>
        /// 获取默认矩阵
        /// </summary>
        public static string GetDefaultMatrix(string workModeKey, uint workModeValue) { return null; }

        /// <summary>
        /// 获取默认矩阵
        /// </summary>
        public static string GetDefaultMatrix(string workModeKey, uint workModeValue, string mixerKey) { return null; }

        /// <summary>
        /// 获取所有参数配置文件中，param_fix的值
        /// </summary>
        public static Decimal GetFixedVal(string fixedStr, string options)
        {
            return default(decimal);
        }

        /// <summary>
        /// 根据文件名读取param_fix,param_max,param_min前13个参数值的数组
        /// </summary>
        public static Dictionary<string, decimal[]> GetFixedVal(string fixedStr)
        {
            // Overload of GetFixedVal without options; it is typed to return a dictionary of
            // decimal arrays rather than one decimal, and returns null.
            return null;
        }

        public static Dictionary<string, decimal> GetDefVal(string fixedStr)
        {
            return null;
        }
    }
}
