using UnityEngine;

/// <summary>
/// Loai dung de nhan biet xem no la con may de xi ngau.
/// </summary>
public enum Loai
{
	X1 = 1,
	X2 = 2,
	X3 = 3,
	X4 = 4,
	X5 = 5,
	X6 = 6
}
