public enum DistrictName
{
	None,
	A,
	B,
	C,
	D,
	E,
	F
}
