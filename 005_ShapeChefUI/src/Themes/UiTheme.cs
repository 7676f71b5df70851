namespace Lantevex.QuataTor.UI.Themes
{
    /// <summary>
    /// The Office themes the UI follows. The Office 2021 "visual refresh" themes come last
    /// (callers test <c>theme &gt;= Office2021DarkVisualRefresh</c>).
    /// </summary>
    public enum UiTheme
    {
        Unknown,
        Office2007Blue,
        Office2007Silver,
        Office2007Black,
        Office2010Blue,
        Office2010Silver,
        Office2010Black,
        Office2013,
        Office2013White,
        Office2013LightGray,
        Office2013Gray,
        Office2013DarkGray,
        Office2016White,
        Office2016Colorful,
        Office2016DarkGray,
        Office2016Black,
        Office2021DarkVisualRefresh,
        Office2021BlackVisualRefresh,
        Office2021ColorfulVisualRefresh,
        Office2021WhiteVisualRefresh
    }
}
