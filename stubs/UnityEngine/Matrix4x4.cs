// Stand-in for the Unity engine: Matrix4x4, column-major as in Unity, with its real inverse.
namespace UnityEngine
{
    public struct Matrix4x4
    {
        /// <summary>
        /// The sixteen elements are private in this stub, unlike Unity, where m00 to m33 are public
        /// fields. Here they are reached only through the two-index indexer, and there is no
        /// single-index indexer.
        /// </summary>
        float m00;
        float m01;
        float m02;
        float m03;
        float m10;
        float m11;
        float m12;
        float m13;
        float m20;
        float m21;
        float m22;
        float m23;
        float m30;
        float m31;
        float m32;
        float m33;

        public float this[int row, int column]
        {
            get { switch (row + column * 4) { case 0: return m00; case 1: return m10; case 2: return m20; case 3: return m30; case 4: return m01; case 5: return m11; case 6: return m21; case 7: return m31; case 8: return m02; case 9: return m12; case 10: return m22; case 11: return m32; case 12: return m03; case 13: return m13; case 14: return m23; case 15: return m33; default: throw new System.IndexOutOfRangeException(); } }
            set { switch (row + column * 4) { case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break; case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break; case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break; case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break; default: throw new System.IndexOutOfRangeException(); } }
        }

        public static Matrix4x4 identity
        {
            get
            {
                var m = new Matrix4x4();
                for (int i = 0; i < 4; ++i) m[i, i] = 1f;
                return m;
            }
        }

        /// <summary>The point transformed by this matrix, divided by w as in Unity.</summary>
        public Vector3 MultiplyPoint(Vector3 p)
        {
            float w = this[3, 0] * p.x + this[3, 1] * p.y + this[3, 2] * p.z + this[3, 3];
            return new Vector3(
                (this[0, 0] * p.x + this[0, 1] * p.y + this[0, 2] * p.z + this[0, 3]) / w,
                (this[1, 0] * p.x + this[1, 1] * p.y + this[1, 2] * p.z + this[1, 3]) / w,
                (this[2, 0] * p.x + this[2, 1] * p.y + this[2, 2] * p.z + this[2, 3]) / w);
        }

        /// <summary>The inverse by Gauss-Jordan elimination; a singular matrix gives the zero matrix, as in Unity.</summary>
        public Matrix4x4 inverse
        {
            get
            {
                var a = new double[4, 8];
                for (int r = 0; r < 4; ++r)
                {
                    for (int c = 0; c < 4; ++c) a[r, c] = this[r, c];
                    a[r, r + 4] = 1;
                }
                for (int c = 0; c < 4; ++c)
                {
                    int pivot = c;
                    for (int r = c + 1; r < 4; ++r) if (System.Math.Abs(a[r, c]) > System.Math.Abs(a[pivot, c])) pivot = r;
                    if (System.Math.Abs(a[pivot, c]) < 1e-12) return new Matrix4x4();
                    for (int k = 0; k < 8; ++k) { var t = a[c, k]; a[c, k] = a[pivot, k]; a[pivot, k] = t; }
                    double d = a[c, c];
                    for (int k = 0; k < 8; ++k) a[c, k] /= d;
                    for (int r = 0; r < 4; ++r)
                    {
                        if (r == c) continue;
                        double f = a[r, c];
                        for (int k = 0; k < 8; ++k) a[r, k] -= f * a[c, k];
                    }
                }
                var result = new Matrix4x4();
                for (int r = 0; r < 4; ++r) for (int c = 0; c < 4; ++c) result[r, c] = (float)a[r, c + 4];
                return result;
            }
        }
    }
}
