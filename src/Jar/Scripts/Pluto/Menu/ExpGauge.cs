/// <summary>経験値・スタミナのゲージ: 伸び方は NguiGauge のもの</summary>
public class ExpGauge : NguiGauge
{
}
