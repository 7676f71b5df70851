/*
 * Plain mutable holder for a task pane's visibility, size and dock position, with no locking or
 * validation; a new instance is hidden, zero-sized and docked at the enum's zero value.
 */
namespace Lantevex.ShapeChef.Common.Model.Settings;

public class TaskPaneSettings
{
  private bool _visible;
  private int _width;
  private int _height;
  private TaskPaneDockPosition _dockPosition;

  public TaskPaneSettings()
  {
  }

  public bool Visible
  {
    get { return _visible; }
    set { _visible = value; }
  }

  public int Width
  {
    get { return _width; }
    set { _width = value; }
  }

  public int Height
  {
    get { return _height; }
    set { _height = value; }
  }

  public TaskPaneDockPosition DockPosition
  {
    get { return _dockPosition; }
    set { _dockPosition = value; }
  }
}
