// Stand-in for Unity UI Extensions' HorizontalScrollSnap (UnityEngine.UI.Extensions), in the project's modified
// form that the map screen calls: a paged horizontal scroller. InitPage places it on a page quietly; SetPage goes to
// a page and reports it to the paging delegate. Nothing is drawn or dragged.
namespace UnityEngine.UI.Extensions
{
	public class HorizontalScrollSnap : MonoBehaviour
	{
		public delegate void PagingDelegate(int page);

		PagingDelegate onPage;

		public void SetPagingDelegate(PagingDelegate onPage)
		{
			this.onPage = onPage;
		}

		// Places the scroller on a page without a report; with nothing drawn there is nothing to move.
		public void InitPage(int page)
		{
		}

		public void SetPage(int page)
		{
			if (onPage != null) onPage(page);
		}
	}
}
