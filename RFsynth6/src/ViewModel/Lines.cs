using RFsynth6.Model;
using RFsynth6.ViewModel;

namespace RFsynth6.ViewModel {
	/// <summary>
	/// Names plot lines: a max and min per channel, then prescan, set point, actual and limits.
	/// </summary>
	internal enum Lines {
		Amax,
		Amin,
		Bmax,
		Bmin,
		Cmax,
		Cmin,
		Dmax,
		Dmin,
		PreScan,
		SetPoint,
		Actual,
		UpperLimit,
		LowerLimit
    }
}
