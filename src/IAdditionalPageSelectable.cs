/// <summary>
/// A binder page that lets the leaderboard on the facing page add its entries to the page's
/// selectable grid.
/// </summary>
public interface IAdditionalPageSelectable
{
	/// <summary>
	/// The page's Selectable, whose children the leaderboard extends.
	/// </summary>
	Selectable ParentSelectable();

	/// <summary>
	/// What a cancel on one of the added selectables does; null for nothing.
	/// </summary>
	Selectable.OnCancelHandler OnCancel();
}
