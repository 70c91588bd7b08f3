/// <summary>
/// An enum with two cases: NONE first, which is the default value 0, and then BRANCH.
/// </summary>
public enum BranchType
{
    NONE,
    BRANCH
}
