/// <summary>
/// The grid of the areas where troops may not be deployed, that a blocked-area view
/// (DCIBlockedAreaView) shows. Nothing in the game builds one yet.
/// </summary>
public class DCBlockedAreaGrid
{
}

/// <summary>
/// Which blocked areas a blocked-area view (DCIBlockedAreaView) shows. Nothing in the game builds
/// one yet.
/// </summary>
public class BlockedFilterInfo
{
}
