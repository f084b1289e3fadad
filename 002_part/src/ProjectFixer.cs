/// <summary>
/// The developers who fix issues, as the define_developers macro generates them: each listed
/// developer with its ProjectDeveloper number, from one. The project lists none, so it is empty.
/// </summary>
public enum ProjectFixer
{
}
