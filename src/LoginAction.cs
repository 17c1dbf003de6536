/// <summary>
/// Login actions: login, bind, logout, change and force.
/// </summary>
public enum LoginAction
{
	login,
	bind,
	logout,
	change,
	force
}
