/// <summary>
/// KiiWWWType defined the type of the WWW object
/// </summary>
public enum KiiWWWType
{
	/// <summary>
	/// User registration
	/// </summary>
	Register,
	/// <summary>
	/// Get user info with user name registered
	/// </summary>
	GetUserByAccount,
	/// <summary>
	/// Get user info with user E-mail address registered
	/// </summary>
	GetUserByEmail,
	/// <summary>
	/// Get user info with user access token
	/// </summary>
	GetUserByToken,
	/// <summary>
	/// Create application-scoped bucket
	/// </summary>
	CrateApplicateBucket,
	/// <summary>
	/// Create group-scoped bucket
	/// </summary>
	CreateGroupBucket,
	/// <summary>
	/// Create user-scoped bucket
	/// </summary>
	CreteUserBucket,
	/// <summary>
	/// Query data in application-scoped bucket
	/// </summary>
	QueryApplicationBucket,
	/// <summary>
	/// Query data in group-scoped bucket
	/// </summary>
	QueryGroupBucket,
	/// <summary>
	/// Query data in user-scoped bucket
	/// </summary>
	QueryUserBucket,
	/// <summary>
	/// Add body content in application-scoped bucket
	/// </summary>
	AddApplicationBucket,
	/// <summary>
	/// Add body content in group-scoped bucket
	/// </summary>
	AddGroupBucket,
	/// <summary>
	/// Add body content in user-scoped bucket
	/// </summary>
	AddUserBucket,
	/// <summary>
	/// Update body content in application-scoped bucket
	/// </summary>
	EditApplicationBucket,
	/// <summary>
	/// Update body content in group-scoped bucket
	/// </summary>
	EditGroupBucket,
	/// <summary>
	/// Update body content in user-scoped bucket
	/// </summary>
	EditUserBucket
}
