/*
 * Exposes the wave rectangle set in the inspector as the read-only WaveSize.
 */
using UnityEngine;

namespace Pluto
{
	namespace Engine
	{
		// ステージのパラメータ: ウェーブの広さ (カメラが映してよい範囲, ワールド座標).
		public class PLStageParam : MonoBehaviour
		{
			[SerializeField]
			private	Rect	_waveSize	= new Rect();

			public	Rect	WaveSize
			{
				get{ return _waveSize; }
			}
		}
	}
}
