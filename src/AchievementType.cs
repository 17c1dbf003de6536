/// <summary>
/// Names the kinds of achievement, one per category such as Stage or Login.
/// </summary>
public enum AchievementType
{
	Stage,
	Charge,
	Star,
	Login,
	WindMill,
	CloudChaser,
	ARC,
	FaceBook
}
