// ボタンから画面の上に開くもの (Director.RequestEvent の eventId): ガチャ 1、ジェムショップ 2、ビンゴ 3
namespace Dalledex
{
    public enum SceneID
    {
        GemShop = 2,
    }
}

namespace Constant
{
    public static class EventType
    {
        public const int BINGO = 3;
    }
}
