using System;

/// <summary>
/// The painters of the shape library download list (<see cref="StyleContext"/>).
/// </summary>
internal interface ControlFactory : IDisposable
{
    IButtonPainter GetTitleStyle();
    IFontCache GetEmptyLabelStyle();
    IFontCache GetLocalizer();
    IItemRenderer GetCategoryButtonStyle();
}
