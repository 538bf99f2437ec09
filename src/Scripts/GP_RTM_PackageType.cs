/// <summary>
/// Two-value choice, RELIABLE (0) or UNRELIABLE (1), for a sent package.
/// </summary>
public enum GP_RTM_PackageType
{
	RELIABLE,
	UNRELIABLE
}
