/// <summary>
/// Advert screen positions; each combined value is a vertical flag plus a horizontal flag, such as
/// TopCenter 17 = 1 + 16.
/// </summary>
public enum AVAdPositionConfiguration {
	eAdConfigTop = 1,
	eAdConfigBottom = 2,
	eAdConfigLeft = 4,
	eAdConfigRight = 8,
	eAdConfigCenter = 16,
	eAdConfigBottomLeft = 6,
	eAdConfigBottomRight = 10,
	eAdConfigBottomCenter = 18,
	eAdConfigTopLeft = 5,
	eAdConfigTopRight = 9,
	eAdConfigTopCenter = 17,
}
