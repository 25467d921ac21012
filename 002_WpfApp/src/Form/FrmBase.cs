using DevOperate;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WpfApp.Control;
using WpfApp.Operation;

namespace WpfApp.Form
{
	/// <summary>
	/// Base screen that exposes the selected device, its related info and the current input and
	/// output channel to derived forms, which react through the virtual On...Changed hooks.
	/// </summary>
	public class FrmBase : UserControl, ILanguage
	{
		public static readonly DependencyProperty MainBrushProperty;

		public static readonly DependencyProperty FocusedBrushProperty;

		public static readonly DependencyProperty TitleProperty;

		public static readonly DependencyProperty ShowTitleProperty;

		public static readonly DependencyProperty ShowMaxProperty;

		public static readonly DependencyProperty LineBrushProperty;

		public static readonly DependencyProperty IsMaxProperty;

		public Brush MainBrush
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		public Brush FocusedBrush
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		public string Title
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		public bool ShowTitle
		{
			get
			{
				return true;
			}
			set
			{
			}
		}

		public bool ShowMax
		{
			get
			{
				return true;
			}
			set
			{
			}
		}

		public bool IsMax
		{
			get
			{
				return true;
			}
			set
			{
			}
		}

		public Brush LineBrush
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		public DevMess CurMess
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Static, so every form reads one shared output and input channel selection.
		/// </summary>
		public static string InChannel
		{
			get
			{
				return null;
			}
		}

		public static string OutChannel
		{
			get
			{
				return null;
			}
		}

		public DevRelatedInfo CurDevRel
		{
			get
			{
				return null;
			}
		}

		public FrmBase()
		{
		}

		private void FrmBase_Loaded(object sender, RoutedEventArgs e)
		{
		}

		public virtual void SetLanguage()
		{
		}

		public override void OnApplyTemplate()
		{
		}

		protected virtual void OnOutChannelChanged()
		{
		}

		protected virtual void OnInChannelChanged()
		{
		}

		/// <summary>
		/// Called when the selected device changes; overrides call the base first and then rebuild
		/// their layout.
		/// </summary>
		protected virtual void OnDeviceChanged(string guid, DevRelatedInfo devRel, DevMess mess)
		{
		}

		/// <summary>
		/// Called for each incoming device message; overrides pick the message codes they handle.
		/// </summary>
		protected virtual void OnDMChanged(string guid, DevRelatedInfo devRel, DevMess mess)
		{
		}

		/// <summary>
		/// Defaults registered here: empty Title, transparent main and focused brushes, orange
		/// LineBrush, ShowTitle true, ShowMax and IsMax false.
		/// </summary>
		static FrmBase()
		{
			TitleProperty = ControlExtend.RegisterProperty(nameof(Title), typeof(string), typeof(FrmBase), "");
			MainBrushProperty = ControlExtend.RegisterProperty(nameof(MainBrush), typeof(Brush), typeof(FrmBase), Brushes.Transparent);
			FocusedBrushProperty = ControlExtend.RegisterProperty(nameof(FocusedBrush), typeof(Brush), typeof(FrmBase), Brushes.Transparent);
			ShowTitleProperty = ControlExtend.RegisterProperty(nameof(ShowTitle), typeof(bool), typeof(FrmBase), true);
			ShowMaxProperty = ControlExtend.RegisterProperty(nameof(ShowMax), typeof(bool), typeof(FrmBase), false);
			LineBrushProperty = ControlExtend.RegisterProperty(nameof(LineBrush), typeof(Brush), typeof(FrmBase), Brushes.Orange);
			IsMaxProperty = ControlExtend.RegisterProperty(nameof(IsMax), typeof(bool), typeof(FrmBase), false);
			// Points the default style lookup at FrmBase so derived forms pick up the FrmBase
			// template unless they set their own.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(FrmBase), new FrameworkPropertyMetadata(typeof(FrmBase)));
		}

		public virtual string GetText(string key)
		{
			return null;
		}
	}
}
