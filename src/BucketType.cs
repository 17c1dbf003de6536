/// <summary>
/// Bucket type constant
/// </summary>
public enum BucketType {
	/// <summary>
	/// application-scoped bucket
	/// </summary>
	Application,
	/// <summary>
	/// group-scoped bucket
	/// </summary>
	Group,
	/// <summary>
	/// user-scoped bucket
	/// </summary>
	User
}
