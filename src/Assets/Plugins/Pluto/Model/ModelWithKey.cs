namespace Pluto.Model
{
    /// キーを持つモデル.
    public abstract class ModelWithKey<TKey> : ModelBase
    {
        /// キー.
        public abstract TKey Key { get; }
    }
}
