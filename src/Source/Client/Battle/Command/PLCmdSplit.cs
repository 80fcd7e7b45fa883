/*
 * A battle command that, on the first tick it runs, spawns a one-off "Split" copy of the owner
 * unit's current sprite with the "Luminance" material. The copy is placed at the unit image's
 * position, rotation and scale. A PLCmdSplitController on the copy fades its shader color from
 * Color0 to Color1, and the copy is destroyed when Lifetime runs out. Awake derives Lifetime from
 * a frame count at 60 frames per second, so a Lifetime set before Awake runs is replaced.
 */
using System;
using UnityEngine;

namespace Pluto.Engine
{
    public class PLCmdSplit : PLCmdBase
    {
        #region Member variables

        /// <summary>
        /// Length of the effect in frames at 60 fps; Awake turns it into seconds.
        /// </summary>
        [SerializeField]
        int _lifeFrame = 60;

        /// <summary>
        /// Seconds the copy lives and fades, filled by Awake and not serialized.
        /// </summary>
        float _lifetime = 0.0f;

        [SerializeField]
        Color _color0 = Color.white;

        [SerializeField]
        Color _color1 = Color.white;

        #endregion

        #region Public properties

        public override string CommandName
        {
            get
            {
                return ("split");
            }
        }

        public float Lifetime
        {
            get
            {
                return (_lifetime);
            }
            set
            {
                _lifetime = value;
            }
        }

        public Color Color0
        {
            get
            {
                return (_color0);
            }
            set
            {
                _color0 = value;
            }
        }

        public Color Color1
        {
            get
            {
                return (_color1);
            }
            set
            {
                _color1 = value;
            }
        }

        #endregion

        /// <summary>
        /// Awake this instance.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            // Integer frames over 60.0f give float seconds, e.g. 45 frames become 0.75 s.
            _lifetime = _lifeFrame / 60.0f;
        }

        /// <summary>
        /// Tick the specified dt.
        /// </summary>
        /// <param name="dt">Dt.</param>
        public override bool Tick(float dt)
        {
            // When the base tick says the command should not go on, nothing is spawned and false
            // is passed up.
            if (!(base.Tick(dt))) return (false);

            if (IsRunning && !IsWakeUp)
            {
                // The flag is set before the checks below, so the spawn is tried only once per
                // run, even when they fail and return false.
                IsWakeUp = true;
                // owner
                PLBtlUnit ownerUnit = OwnerUnit as PLBtlUnit;
                // Only a PLBtlUnit owner carries the Scale and TextureScale used below; any other
                // owner ends the tick with false.
                if (ownerUnit == null) return (false);

                // image gameobject
                GameObject imageObject = ownerUnit.ImageObject;
                if (imageObject == null) return (false);

                // requested object
                GameObject requestedObject = new GameObject();
                requestedObject.name = "Split";
                // The copy gets its own renderer, which the controller below colors without
                // touching the unit's sprite.
                SpriteRenderer ren = requestedObject.AddComponent<SpriteRenderer>();
                PLCmdSplitController ctrl = requestedObject.AddComponent<PLCmdSplitController>();

                ren.material = Director.MaterialResource.GetResource<Material>("Luminance");
                // Takes whichever sprite the unit shows right now, so the copy holds that frame.
                ren.sprite = imageObject.GetComponent<SpriteRenderer>().sprite;

                // Tick Lifetime Color0 Color1
                ctrl.Lifetime = _lifetime;
                ctrl.Color0 = _color0;
                ctrl.Color1 = _color1;
                // A zero-length tick writes Color0 to the material at once, before the
                // controller's first Update.
                ctrl.Tick(0.0f);

                // transform
                float rate = ownerUnit.Scale * ownerUnit.TextureScale;
                // With Scale 2 and TextureScale 0.5 the rate is 1, giving uniform x and y scale; z
                // stays 1.
                Vector3 scale = new Vector3(rate, rate, 1.0f);
                Vector3 rotation = imageObject.transform.eulerAngles;

                // flip rotation
                if (ownerUnit.IsFlipped)
                {
                    // A flipped unit is mirrored by a negative x scale, and its z angle is negated
                    // and wrapped back into 0..360, e.g. 30 becomes -30 and then 330.
                    scale.x *= -1.0f;
                    rotation.z *= -1.0f;
                    if (rotation.z < 0.0f)
                    {
                        rotation.z += 360.0f;
                    }
                }

                // complete
                requestedObject.transform.position = imageObject.transform.position;
                requestedObject.transform.eulerAngles = rotation;
                requestedObject.transform.localScale = scale;
                // Unity removes the copy after _lifetime seconds, the same span over which the
                // controller reaches Color1.
                UnityEngine.Object.Destroy(requestedObject, _lifetime);
            }
            // Later ticks only return true, because the copy now runs on its own.
            return (true);
        }
    }
}
