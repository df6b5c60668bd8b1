/*
 * Outcome of a cloud sync: nothing done, data backed up, or data restored.
 */
using Boxit2.Requests;

namespace Boxit2.Complex_Requests {
    public enum SyncResultEnum {
        None,
        BackedUp,
        Restored
    }
}
