/// <summary>
/// A FlexList of SPMMini entries that can be sorted by SP, highest first, or by required level,
/// lowest first. spmId breaks ties in each sort.
/// </summary>
public class SPMMiniList : FlexList {
    public SPMMiniList() : base() {
    }

    public void SortSPDesc() {
        Sort(new FlexList.DelegateLeq(LeqSPDesc));
    }

    public void SortLvAsc() {
        Sort(new FlexList.DelegateLeq(LeqLvAsc));
    }

    /// <summary>
    /// Returns true when a's SP is at least b's. When the SP is equal, it falls back to a's spmId
    /// being at least b's.
    /// </summary>
    protected bool LeqSPDesc(object a, object b) {
        if (((SPMMini)b).GetSP() == ((SPMMini)a).GetSP())
            return ((SPMMini)b).spmId <= ((SPMMini)a).spmId;
        return ((SPMMini)b).GetSP() <= ((SPMMini)a).GetSP();
    }

    /// <summary>
    /// Returns true when a needs a lower level than b. When the levels are equal, it falls back to
    /// a's spmId being no greater than b's.
    /// </summary>
    protected bool LeqLvAsc(object a, object b) {
        if (((SPMMini)a).reqLvl == ((SPMMini)b).reqLvl)
            return ((SPMMini)a).spmId <= ((SPMMini)b).spmId;
        return ((SPMMini)a).reqLvl < ((SPMMini)b).reqLvl;
    }
}
