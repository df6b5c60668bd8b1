/// <summary>
/// Pairs an SPM id with a required level. The skill, or its SP, is resolved through
/// SPMFactory.Create using a registry that SetReg stores statically for all instances; it is null
/// until SetReg runs.
/// </summary>
public class SPMMini {
    public int spmId;
    public int reqLvl;

    private static SystemRegistry sReg;

    public SPMMini(int spmId, int reqLvl) {
        this.spmId = spmId;
        this.reqLvl = reqLvl;
    }

    public SPM GetSPM() {
        return SPMFactory.Create(sReg, spmId);
    }

    public int GetSP() {
        return SPMFactory.Create(sReg, spmId).GetSP();
    }

    public static void SetReg(SystemRegistry reg) {
        sReg = reg;
    }
}
