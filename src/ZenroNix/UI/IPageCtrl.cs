/*
 * Page controller callbacks for entering and leaving a page, each given the page on the other
 * side.
 */
namespace ZenroNix.UI
{
    public interface IPageCtrl
    {
        void OnNavigateIn(IPageCtrl from);

        void OnNavigatedIn(IPageCtrl from);

        void OnNavigateOut(IPageCtrl to);

        void OnNavigatedOut(IPageCtrl to);
    }
}
