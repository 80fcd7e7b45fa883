/*
 * Full-screen tap cover that lets the player skip a raid animation. Awake builds an 8×8 white
 * texture tinted by BaseColor, whose default is white at 0.1 alpha. The first Update sizes the
 * cover to the screen, centred. tap reads RaidMenuData.PlaySSAType to destroy the matching
 * generator, move the scene on to the first attack or the post-awake step, and hide the cover.
 */
using UnityEngine;

namespace Pluto.Raid
{
	public class RaidMenuSkip : MonoBehaviour
	{
		private Texture2D _texture;
		private Color _baseColor = new Color( 1.0f, 1.0f, 1.0f, 0.1f );

		/// <summary>
		/// Setting this also pushes the color to the UITexture when one is attached.
		/// </summary>
		public Color BaseColor
		{
			set
			{
				_baseColor = value;

				UITexture texture = GetComponent<UITexture>();
				if ( texture != null )
				{
					texture.color = _baseColor;
				}
			}
			get { return _baseColor; }
		}

		private void Awake()
		{
			
			_texture = new Texture2D( 8, 8, TextureFormat.RGB24, false );
			for ( int i = 0; i < _texture.height; i++ )
			{
				for ( int j = 0; j < _texture.width; j++ )
				{
					_texture.SetPixel( j, i, Color.white );
				}
			}
			_texture.Apply();

			UITexture uiTexture = GetComponent<UITexture>();
			uiTexture.mainTexture = _texture;
			uiTexture.color = _baseColor;
			// This 1.1× size lasts only until the first Update, where SetScale sets the rect to
			// exactly the screen size.
			uiTexture.width = (int)( Director.ScreenWidth * 1.1f );
			uiTexture.height = (int)( Director.ScreenHeight * 1.1f );
			
			_raidmenuData = GameObject.Find("RaidMenuData").GetComponent<RaidMenuData>();
		}

		// Use this for initialization
		private void Start()
		{

		}

		// Update is called once per frame
		private void Update()
		{
			// スケーリングは1度のみしか行わない
			if ( !_reposcaleFlag )
			{
				_reposcaleFlag = true;
				SetScale();
			}
		}

		public void tap()
		{
			GameObject scene_obj = GameObject.Find("RaidMenu");
			SceneRaidMenu scene = scene_obj.GetComponent<SceneRaidMenu>();
			
			switch(_raidmenuData.PlaySSAType)
			{
				case 1:
					GenerateNormalSSA tmpN = GameObject.Find( "GenerateNormalSSA" ).GetComponent<GenerateNormalSSA>();
					tmpN.Destroy();
					
					_raidmenuData.OnShowFirstAttack_();
					scene.HideSkipCover();
					break;
					
				case 2:
					GenerateAwakeSSA tmpA = GameObject.Find( "GenerateAwakeSSA" ).GetComponent<GenerateAwakeSSA>();
					tmpA.Destroy();
					
					_raidmenuData.OnShowFirstAttack_();
					scene.HideSkipCover();
					break;
					
				case 3:
					GenerateBattleAwakeSSA tmpGB = GameObject.Find( "GenerateBattleAwakeSSA" ).GetComponent<GenerateBattleAwakeSSA>();
					tmpGB.Destroy();
					
					_raidmenuData.OnShowAfterAwake_();
					scene.HideSkipCover();
					break;
					
				// Any other type only logs and hides the cover.
				default:
					GameHelper.Log("DoTap");
					scene.HideSkipCover();
					break;
			}
		}
		
		// スケールを合わせる
		private void SetScale()
		{
			UIRect rect = this.GetComponent<UIRect>();
			// Starting at minus half the screen centres the rect on the parent origin; a 1136×640
			// screen gives a rect from (-568, -320).
			rect.SetRect(-Director.ScreenWidth / 2, -Director.ScreenHeight / 2, Director.ScreenWidth, Director.ScreenHeight);
		}
		
		private bool _reposcaleFlag = false;						// スケーリングフラグ
		
		
		private RaidMenuData _raidmenuData;
	}
}
