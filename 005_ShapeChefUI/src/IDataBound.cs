using System;

/// <summary>
/// The painters of the shape library list panel (<see cref="ContextBinding"/>).
/// </summary>
internal interface IDataBound : IDisposable
{
    DiagramApplication GetRenderer();
    DiagramApplication GetBorderRenderer();
    ControlFactory GetSession();
}
