using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace LS3300CalSoft.Behaviors
{
	public class ComboBoxBehaviors
	{
		public static readonly DependencyProperty IsInputMethodEnabledProperty = DependencyProperty.RegisterAttached("IsInputMethodEnabled", typeof(bool), typeof(ComboBoxBehaviors), new UIPropertyMetadata(true, OnIsInputMethodEnabledChanged));

		public static bool GetIsInputMethodEnabled(DependencyObject obj)
		{
			return (bool)obj.GetValue(IsInputMethodEnabledProperty);
		}

		public static void SetIsInputMethodEnabled(DependencyObject obj, bool value)
		{
			obj.SetValue(IsInputMethodEnabledProperty, value);
		}

		private static void OnIsInputMethodEnabledChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			ComboBox combo = obj as ComboBox;
			if (combo == null)
			{
				return;
			}

			RoutedEventHandler apply = (s, e) =>
			{
				var textBox = combo.FindChild(typeof(TextBox), "PART_EditableTextBox");
				if (textBox == null)
				{
					return;
				}

				textBox.SetValue(InputMethod.IsInputMethodEnabledProperty, args.NewValue);
			};
			// 読み込み後に変わった値はその場で反映する
			if (combo.IsLoaded)
			{
				apply(combo, null);
				return;
			}
			combo.Loaded += apply;
		}
	}

	public static class UIChildFinder
	{
		public static DependencyObject FindChild(this DependencyObject reference, Type childType, string childName)
		{
			DependencyObject foundChild = null;

			if (reference != null)
			{
				var childrenCount = VisualTreeHelper.GetChildrenCount(reference);

				for (var i = 0; i < childrenCount; i++)
				{
					var child = VisualTreeHelper.GetChild(reference, i);
					// If the child is not of the request child type child
					if (child.GetType() != childType)
					{
						// recursively drill down the tree
						foundChild = FindChild(child, childType, childName);

						// If the child is found, break so we do not overwrite the found child. 
						if (foundChild != null)
						{
							break;
						}
					}
					else if (!string.IsNullOrEmpty(childName))
					{
						var frameworkElement = child as FrameworkElement;
						// If the child's name is set for search
						if (frameworkElement != null && frameworkElement.Name == childName)
						{
							// if the child's name is of the request name
							foundChild = child;
							break;
						}
					}
					else
					{
						// child element found.
						foundChild = child;
						break;
					}
				}
			}

			return foundChild;
		}
	}
}
