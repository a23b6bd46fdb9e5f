/*
 * Employee roles numbered from one: Sell is 1, doctor is 5.
 */
namespace ELSANO
{
	public enum EmployeeType
	{
		Sell = 1,
		Repair,
		Food,
		Clean,
		doctor
	}
}
