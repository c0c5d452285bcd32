// Stand-in for the Google Play Games plug-in's GooglePlayGames.Proto and GooglePlayGames.BasicApi.SavedGame
// namespaces: the game imports them (CommonTypesUtil.cs, LoginController.cs) but uses nothing from them, so they
// only have to exist.
namespace GooglePlayGames.Proto
{
	internal static class NamespaceMarker { }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	internal static class NamespaceMarker { }
}
