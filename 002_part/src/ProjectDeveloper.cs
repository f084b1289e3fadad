/// <summary>
/// The project's developers, as the define_developers macro generates them: Any first, as zero,
/// then each listed developer. The project lists none, so Any stands alone.
/// </summary>
public enum ProjectDeveloper
{
	Any
}
