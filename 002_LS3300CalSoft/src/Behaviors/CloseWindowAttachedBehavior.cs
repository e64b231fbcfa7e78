using System.Windows;

namespace LS3300CalSoft.Behaviors
{
	/// <summary>
	/// Windowをコントロールを通して閉じるための添付ビヘイビア
	/// </summary>
	/// <remarks>
	/// WPFでは、MVVMパターンを採用していると、ViewModelのリソースを開放する実装（リレーションを切るなど）を簡便にできない。
	/// そこで、ViewModelからView（XAML）を介して閉じるやり方よいと判断した。
	/// なお、本来はウィンドウ自身が閉じられる場合は、終了イベントの中で必要な処理を行うべき。
	/// しかし、ウィンドウの手動を閉じる場合は、ViewModelとの連携ができない（MVVMではフレームワークレベルの対応が必須）ので、ここでは割り切って、
	/// デッドロックを避けるために手間取ったが、ViewModelから閉じる方法を採用する。
	/// WPFは開発者が閉じたつもりでも、タスクマネージャに残っているので終了していないので注意が必要。
	/// 参考URL：https://stackoverflow.com/questions/1202272/how-to-close-wpf-window-by-pressing-escape
	/// </remarks>
	public class CloseWindowAttachedBehavior
	{
		// 添付プロパティ登録
		public static readonly DependencyProperty CloseProperty = DependencyProperty.RegisterAttached
		(
			"Close",
			typeof(bool),
			typeof(CloseWindowAttachedBehavior),
			new PropertyMetadata(false, OnCloseChanged)
		);

		// Get
		public static bool GetClose(DependencyObject obj) { return (bool)(obj.GetValue(CloseProperty)); }

		// Set
		public static void SetClose(DependencyObject obj, bool value) { obj.SetValue(CloseProperty, value); }

		// OnCloseChanged
		private static void OnCloseChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// ビューオブジェクトを取得
			Window window = d as Window ?? Window.GetWindow(d);

			// 閉じる？
			if (CloseWindowAttachedBehavior.GetClose(d))
			{
				// 閉じる
				window.Close();
			}
		}
	}
}
