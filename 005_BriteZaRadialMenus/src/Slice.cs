using System.Windows;

namespace BriteZa.RadialMenus
{
	/// <summary>
	/// Attached state of a menu slice: the virtual button it stands for, whether it is pressed or
	/// active (under the pointer), and whether its pressed background fades with the pointer's
	/// distance. IsPressedChanged bubbles from the slice when IsPressed changes.
	/// </summary>
	public static class Slice
	{
		public static readonly DependencyProperty VirtualButtonProperty =
			DependencyProperty.RegisterAttached("VirtualButton", typeof(VButton), typeof(Slice), new PropertyMetadata(VButton.Invalid));

		public static readonly DependencyProperty IsPressedProperty =
			DependencyProperty.RegisterAttached("IsPressed", typeof(bool), typeof(Slice), new PropertyMetadata(false, OnIsPressedChanged));

		public static readonly DependencyProperty IsActiveProperty =
			DependencyProperty.RegisterAttached("IsActive", typeof(bool), typeof(Slice), new PropertyMetadata(false));

		public static readonly DependencyProperty IsOpacitySwitchProperty =
			DependencyProperty.RegisterAttached("IsOpacitySwitch", typeof(bool), typeof(Slice), new PropertyMetadata(false));

		public static readonly RoutedEvent IsPressedChangedEvent =
			EventManager.RegisterRoutedEvent("IsPressedChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Slice));

		public static VButton GetVirtualButton(DependencyObject d) => (VButton)d.GetValue(VirtualButtonProperty);
		public static void SetVirtualButton(DependencyObject d, VButton value) => d.SetValue(VirtualButtonProperty, value);

		public static bool GetIsPressed(DependencyObject d) => (bool)d.GetValue(IsPressedProperty);
		public static void SetIsPressed(DependencyObject d, bool value) => d.SetValue(IsPressedProperty, value);

		public static bool GetIsActive(DependencyObject d) => (bool)d.GetValue(IsActiveProperty);
		public static void SetIsActive(DependencyObject d, bool value) => d.SetValue(IsActiveProperty, value);

		public static bool GetIsOpacitySwitch(DependencyObject d) => (bool)d.GetValue(IsOpacitySwitchProperty);
		public static void SetIsOpacitySwitch(DependencyObject d, bool value) => d.SetValue(IsOpacitySwitchProperty, value);

		public static void AddIsPressedChangedHandler(UIElement element, RoutedEventHandler handler) => element.AddHandler(IsPressedChangedEvent, handler);
		public static void RemoveIsPressedChangedHandler(UIElement element, RoutedEventHandler handler) => element.RemoveHandler(IsPressedChangedEvent, handler);

		private static void OnIsPressedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			(d as UIElement)?.RaiseEvent(new RoutedEventArgs(IsPressedChangedEvent, d));
		}
	}
}
