/*
 * Enums naming hardware variants, LETIS range selections and cell call codes; Unknown takes zero,
 * the default for an unset hardware type.
 */
namespace RFsynth6.Model {
    public enum DalrotroHardwareType {
        Unknown   = 0,
        RF3000mk1 = 1,
        RF3000mk2 = 2,
        RF6000    = 3,
        RFIC4_6   = 4,
        LETIS     = 5,
        RF915B    = 6,
        RF920B    = 7,
        RF925B    = 8,
    }

    public enum LetisRangeVals
    {
        Emission =   0x01,
        Pa1      =   0x02,
        Pa2      =   0x03,
    }

    public enum CellCall {
		Max20V = 0x02, // 20.000 V
        Max30V = 0x03, // 30.000 V
	}
}
