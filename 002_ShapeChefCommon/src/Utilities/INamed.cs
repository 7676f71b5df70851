/*
 * Named, sortable item with Changing and Changed events for both Name and SortKey.
 */
using System;

namespace Lantevex.QuataTor.Common.Utilities {

    public interface INamed {

        // Properties
        String Name { get; set; }
        String SortKey { get; set; }

        // Events
        event EventHandler NameChanging;
        event EventHandler NameChanged;
        event EventHandler SortKeyChanging;
        event EventHandler SortKeyChanged;
    }
}
