/*
 * Scene identifiers with None at zero as the default, then four actual scenes.
 */
namespace FENLEVIA.BoomThrow.UI
{
    public enum SceneType
    {
        None,
        Title,
        InGame,
        BoomStore,
        Store
    }
}
