/*
 * Places a task pane can dock, plus Floating. The default value is Left.
 */
namespace Lantevex.QuataTor.Common.Model.Settings {

    public enum TaskPaneDockPosition {
        Left,
        Top,
        Right,
        Bottom,
        Floating
    }

}
