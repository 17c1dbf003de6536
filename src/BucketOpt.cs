/// <summary>
/// Bucket operation constant
/// </summary>
public enum BucketOpt {
	/// <summary>
	/// Add operation for a bucket
	/// </summary>
	Add,
	/// <summary>
	/// Edit operation for a bucket
	/// </summary>
	Edit,
	/// <summary>
	/// Query operation for a bucket
	/// </summary>
	Query
}
