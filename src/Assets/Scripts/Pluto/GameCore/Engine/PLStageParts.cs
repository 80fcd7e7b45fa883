/*
 * Shows or hides a stage part by activating its GameObject, and plays an "Enter" or "Leave"
 * animator state when an Animator is present.
 */
using UnityEngine;

namespace Pluto
{
	namespace Engine
	{
		// ステージの部品: EnterWaveNo から LeaveWaveNo のウェーブの間だけ出ている.
		public class PLStageParts : MonoBehaviour
		{
			[SerializeField]
			private	int		_enterWaveNo	= 0;

			[SerializeField]
			private	int		_leaveWaveNo	= 0;

			public	int		EnterWaveNo
			{
				get{ return _enterWaveNo; }
			}

			public	int		LeaveWaveNo
			{
				get{ return _leaveWaveNo; }
			}

			public	void	Show()
			{
				gameObject.SetActive( true );
			}

			public	void	Hide()
			{
				gameObject.SetActive( false );
			}

			// 登場: 出して、アニメーターがあれば "Enter" を再生する.
			public	void	DoEnter()
			{
				// The object is activated before the state is played so that the animator runs.
				Show();
				Play_( "Enter" );
			}

			// 退場: アニメーターがあれば "Leave" を再生し (最後の絵で残る)、なければ隠す.
			public	void	DoLeave()
			{
				// With an Animator the object stays active after leaving, and only parts without
				// one are deactivated.
				if( !Play_( "Leave" ) )
				{
					Hide();
				}
			}

			private	bool	Play_( string state )
			{
				Animator	animator = GetComponent<Animator>();
				if( animator == null )
				{
					return	false;
				}
				animator.Play( state );
				return	true;
			}
		}
	}
}
