/*
 * Base page control for the app's forms: it registers the dependency properties every page shares
 * (title, brushes, title and maximize flags) and ties each page to the shared device state in
 * CSysMess. While a page is loaded it listens to device, device-message and language changes from
 * CSysMess and to the static channel-pick events, and Unloaded removes the same handlers. Device
 * events are queued onto the page's dispatcher and handed to the virtual hooks OnDeviceChanged and
 * OnDMChanged. Channel picks go through SelectInChannel and SelectOutChannel, which store the
 * channel in static fields that all pages read and then call OnInChannelChanged or
 * OnOutChannelChanged on each loaded page.
 */
using System;
using DevOperate;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WpfApp.Control;
using WpfApp.Operation;

namespace WpfApp.Form
{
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
			get { return (Brush)GetValue(MainBrushProperty); }
			set { SetValue(MainBrushProperty, value); }
		}

		public Brush FocusedBrush
		{
			get { return (Brush)GetValue(FocusedBrushProperty); }
			set { SetValue(FocusedBrushProperty, value); }
		}

		public string Title
		{
			get { return (string)GetValue(TitleProperty); }
			set { SetValue(TitleProperty, value); }
		}

		public bool ShowTitle
		{
			get { return (bool)GetValue(ShowTitleProperty); }
			set { SetValue(ShowTitleProperty, value); }
		}

		public bool ShowMax
		{
			get { return (bool)GetValue(ShowMaxProperty); }
			set { SetValue(ShowMaxProperty, value); }
		}

		public bool IsMax
		{
			get { return (bool)GetValue(IsMaxProperty); }
			set { SetValue(IsMaxProperty, value); }
		}

		public Brush LineBrush
		{
			get { return (Brush)GetValue(LineBrushProperty); }
			set { SetValue(LineBrushProperty, value); }
		}

		/// <summary>
		/// Read from CSysMess on each access rather than cached, so it reflects the device model
		/// that is current at the time of the call.
		/// </summary>
		public DevMess CurMess
		{
			get
			{
				return CSysMess.CurMess;
			}
		}

		/// <summary>
		/// Shared by all pages; null until SelectInChannel is first called.
		/// </summary>
		public static string InChannel
		{
			get
			{
				return _inChannel;
			}
		}

		public static string OutChannel
		{
			get
			{
				return _outChannel;
			}
		}

		public DevRelatedInfo CurDevRel
		{
			get
			{
				return CSysMess.CurDevRel;
			}
		}

		private static string _inChannel;

		private static string _outChannel;

		/// <summary>Raised on the UI thread when a channel is picked; each loaded form calls its hook.</summary>
		private static event Action InChannelSelected;

		/// <summary>
		/// Static events keep a reference to each subscribed page, which is why FrmBase_Loaded adds
		/// the handlers and FrmBase_Unloaded removes them in pairs.
		/// </summary>
		private static event Action OutChannelSelected;

		/// <summary>Picks the current input channel of every form.</summary>
		public static void SelectInChannel(string channel)
		{
			_inChannel = channel;
			// The field is written before the event fires, so a handler that reads InChannel sees
			// the new value; with no page loaded there are no handlers and only the field changes.
			InChannelSelected?.Invoke();
		}

		/// <summary>Picks the current output channel of every form.</summary>
		public static void SelectOutChannel(string channel)
		{
			_outChannel = channel;
			OutChannelSelected?.Invoke();
		}

		public FrmBase()
		{
			// Subscriptions are made in Loaded, not here, so a page that is built but never shown,
			// or that has been unloaded, receives no device or channel events.
			Loaded += FrmBase_Loaded;
			Unloaded += FrmBase_Unloaded;
		}

		/// <summary>
		/// A shown form follows the device, its messages, the language and the channel picks; a hidden
		/// one lets go of them.
		/// </summary>
		private void FrmBase_Loaded(object sender, RoutedEventArgs e)
		{
			CSysMess.CurDeviceChanged += CSysMess_CurDeviceChanged;
			CSysMess.CurDMChanged += CSysMess_CurDMChanged;
			CSysMess.CurLanguageChanged += SetLanguage;
			InChannelSelected += OnInChannelChanged;
			OutChannelSelected += OnOutChannelChanged;
			// Applied at once so the title matches the language current when the page appears, not
			// only after the next language change.
			SetLanguage();
		}

		private void FrmBase_Unloaded(object sender, RoutedEventArgs e)
		{
			CSysMess.CurDeviceChanged -= CSysMess_CurDeviceChanged;
			CSysMess.CurDMChanged -= CSysMess_CurDMChanged;
			CSysMess.CurLanguageChanged -= SetLanguage;
			InChannelSelected -= OnInChannelChanged;
			OutChannelSelected -= OnOutChannelChanged;
		}

		// CSysMess raises its events on the thread that sent or received the block.
		private void CSysMess_CurDeviceChanged(string guid, DevRelatedInfo devRel, DevMess mess)
		{
			// BeginInvoke queues the call and returns at once; the hook runs later on the page's
			// dispatcher thread with the arguments captured here.
			Dispatcher.BeginInvoke(new Action(() => OnDeviceChanged(guid, devRel, mess)));
		}

		private void CSysMess_CurDMChanged(string guid, DevRelatedInfo devRel, DevMess mess)
		{
			Dispatcher.BeginInvoke(new Action(() => OnDMChanged(guid, devRel, mess)));
		}

		/// <summary>The title is a text key; the shown text is the current language's.</summary>
		public virtual void SetLanguage()
		{
			// The first call saves the untranslated Title as the key, and later calls translate
			// that saved key instead of the text already shown. For example, a Title of "Output"
			// becomes the key, and each language switch shows GetText("Output") again.
			if (_titleKey == null)
				_titleKey = Title;
			Title = GetText(_titleKey);
		}

		private string _titleKey;

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
		}

		/// <summary>MainWindow calls it when it switches pages: the page's on-screen keyboard (the focused text box's popup) closes.</summary>
		public void CloseSubKeyboard()
		{
			System.Windows.Input.Keyboard.ClearFocus();
		}

		/// <summary>
		/// These four hooks do nothing here; a derived page overrides the ones it needs.
		/// </summary>
		protected virtual void OnOutChannelChanged()
		{
		}

		protected virtual void OnInChannelChanged()
		{
		}

		protected virtual void OnDeviceChanged(string guid, DevRelatedInfo devRel, DevMess mess)
		{
		}

		protected virtual void OnDMChanged(string guid, DevRelatedInfo devRel, DevMess mess)
		{
		}

		static FrmBase()
		{
			// Runs once before the first FrmBase is created, so each instance wrapper above finds
			// its property already registered.
			TitleProperty = ControlExtend.RegisterProperty(nameof(Title), typeof(string), typeof(FrmBase), "");
			MainBrushProperty = ControlExtend.RegisterProperty(nameof(MainBrush), typeof(Brush), typeof(FrmBase), Brushes.Transparent);
			FocusedBrushProperty = ControlExtend.RegisterProperty(nameof(FocusedBrush), typeof(Brush), typeof(FrmBase), Brushes.Transparent);
			ShowTitleProperty = ControlExtend.RegisterProperty(nameof(ShowTitle), typeof(bool), typeof(FrmBase), true);
			ShowMaxProperty = ControlExtend.RegisterProperty(nameof(ShowMax), typeof(bool), typeof(FrmBase), false);
			LineBrushProperty = ControlExtend.RegisterProperty(nameof(LineBrush), typeof(Brush), typeof(FrmBase), Brushes.Orange);
			IsMaxProperty = ControlExtend.RegisterProperty(nameof(IsMax), typeof(bool), typeof(FrmBase), false);
			// WPF applies the style keyed by the FrmBase type as the default style.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(FrmBase), new FrameworkPropertyMetadata(typeof(FrmBase)));
		}

		public virtual string GetText(string key)
		{
			// Virtual so a page can resolve keys its own way; the base asks the language singleton
			// of AppHelper, and SetLanguage goes through this method.
			return AppHelper.Language.Instance().GetText(key);
		}
	}
}
