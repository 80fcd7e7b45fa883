namespace Pluto.Model
{
	/**
	 * モンスターの属性 (Element の値: 1 火 2 水 3 木 4 光 5 闇、アイコン icon_fire … icon_dark の順)
	 */
	public enum EnumElementType : long
	{
		FIRE	= 1,
		WATER	= 2,
		WOOD	= 3,
		LIGHT	= 4,
		DARK	= 5,
	}
}
