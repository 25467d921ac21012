/*
 * Shared interfaces and enums that the controls use as property types, spread over three
 * namespaces; ControlState has no members.
 */
using System;
using System.Drawing;

namespace AppControl
{
    /// <summary>多语言文本: 控件名称与显示文本</summary>
    public interface IText
    {
        string GetLableText();
        void SetLableText(string NameAndTexts);
    }

    /// <summary>控件是否被用户操作过</summary>
    public interface IActivity
    {
        /// <summary>
        /// MyUpDownText sets this to true when the user steps the value or commits typed text.
        /// </summary>
        bool Activity { get; set; }
    }

    public enum MagnitudeOrPhase { Magnitude, Phase }
    public enum PartsType { Linear, Log }
    public enum RoundStyle { None, All, Left, Right, Top, Bottom }
    public enum MyBigFIRPannelType { Target, Speaker, Result }
    public enum AppStyle { SkyBlue, Black }
    /// <summary>
    /// MyTrackBar and MyUpDownText treat only Enter as disabled; None and KeyDown both leave input
    /// working.
    /// </summary>
    public enum TextBoxMode { None, Enter, KeyDown }
    public enum DisplayStyle { Text, All }
    public enum UpDwonCmdMns { None, AddStep }
    public enum ItemState { Normal, Selected, Hidden }
    public enum EqNodeMode { Custom, ByPass }
    public enum MouseMoveType { 水平, 垂直 }
    public enum EnumMeterStyle { Vertical, Horizontal }

    /// <summary>鼠标状态</summary>
    public class ControlState
    {
    }
}

namespace AppHelper
{
    public enum MouseState { 无, 元素 }
    public enum MouseKnobStyle { 无, 鼠标移动高亮 }
}

namespace LibInterface
{
    public enum EnumMuteState { e_Normal, e_Mute }
}
