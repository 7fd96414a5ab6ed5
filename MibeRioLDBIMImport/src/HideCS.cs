using System;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

namespace MibeRio.LDBIM.Import
{
    /// <summary>Coordinates system class. By default located at the origin, with the 
    /// X axis going to the east, the Y axis going to the north</summary> 

    [Serializable]
    public class HideCS
    {

        HideVec m_R0;
        HideVec m_x;
        HideVec m_y;

        /// <summary>Constructor.</summary>
        public HideCS()
        {
            // Starts as the identity system: origin at zero, X east, Y north, and Z derived as X
            // cross Y.
            this.m_R0 = new HideVec();

            m_x = new HideVec(1, 0, 0);
            m_y = new HideVec(0, 1, 0);
        }

        /// <summary>Copy constructor.</summary>
        /// <param name="src">The source.</param>
        public HideCS(HideCS src) : this()
        {
            this.Set(src);
        }

        /// <summary>The Set method.</summary>
        /// <param name="src">The source object.</param>
        public void Set(HideCS src)
        {
            // Copies into new vectors so later changes to this system never alter the source.
            this.m_R0 = new HideVec(src.R0);
            this.m_x = new HideVec(src.XDIR);
            this.m_y = new HideVec(src.YDIR);
        }

        /// <summary>Sets the CS at R0 with Y and Z directions</summary>
        /// <param name="pR0">The R0 vector.</param>
        /// <param name="yDir">The Y vector.</param>
        /// <param name="zDir">The Z vector.</param>
        public void SetR0_YDir_ZDir(HideVec pR0, HideVec yDir, HideVec zDir)
        {
            // Z is not stored; it is always recomputed as X cross Y, so only X and Y carry the
            // orientation.
            SetYz(yDir, zDir);
            this.m_R0.Set(pR0);
        }

        HideVec m_z()
        {
            HideVec v = new HideVec();
            v.Cross(m_x, m_y);
            return v;
        }

        public HideVec R0Serializer
        {
            get { return m_R0; }
            set { m_R0 = value; }
        }

        /// <summary>Gets the R0.</summary>
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [XmlIgnore]
        public HideVec R0
        {
            get
            {
                if (this.m_R0 == null)
                {
                    this.m_R0 = new HideVec();
                }
                return this.m_R0;
            }
        }

        public HideVec XDirSerializer
        {
            get { return m_x; }
            set { m_x = value; }
        }

        /// <summary>Gets the XDIR.</summary>
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [XmlIgnore]
        public HideVec XDIR
        {
            get
            {
                if (m_x == null)
                {
                    m_x = new HideVec(1, 0, 0);
                }
                return m_x;
            }
        }

        public HideVec YDirSerializer
        {
            get { return m_y; }
            set { m_y = value; }
        }

        /// <summary>Gets the YDIR.</summary>
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [XmlIgnore]
        public HideVec YDIR
        {
            get
            {
                if (m_y == null)
                {
                    m_y = new HideVec(0, 1, 0);
                }
                return m_y;
            }
        }

        /// <summary>Gets the ZDIR.</summary>
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [XmlIgnore]
        public HideVec calculatedZDIR
        {
            get
            {
                return m_z();
            }
        }

        /// <summary>Resets the directions</summary>
        public void ResetDir()
        {
            m_x.Set(1, 0, 0);
            m_y.Set(0, 1, 0);
        }
        /// <summary>Sets the unit.</summary>
        public void SetUnit()
        {
            ResetDir();
            this.m_R0.SetZero();
        }

        /// <summary>Rotates point according to current coordinate system</summary> 
        /// <param name="pVec">The vector.</param>
        public HideVec Rotate(HideVec pVec)
        {
            double[] l_Vertex = new double[3];

            HideVec v = m_z();

            // Multiplies by the matrix whose columns are X, Y and Z, mapping local coordinates to
            // the parent system.
            l_Vertex[0] = pVec.m_x * this.m_x.m_x + pVec.m_y * this.m_y.m_x + pVec.m_z * v.m_x;
            l_Vertex[1] = pVec.m_x * this.m_x.m_y + pVec.m_y * this.m_y.m_y + pVec.m_z * v.m_y;
            l_Vertex[2] = pVec.m_x * this.m_x.m_z + pVec.m_y * this.m_y.m_z + pVec.m_z * v.m_z;

            return new HideVec(l_Vertex[0], l_Vertex[1], l_Vertex[2]);
        }

        /// <summary>Re-Transforms a vector in the new coordinate system to the original coordinate 
        /// (only rotation), as compared to the multiplication
        /// with an inverse 3x3 matrix included in the CS (for manufacturing from 
        /// generalized identifications)</summary>
        /// <param name="pVec">The vector.</param>
        public HideVec ReRotate(HideVec pVec)
        {
            double[] l_Vertex = new double[3];

            HideVec v = m_z();

            // Uses the transpose, which is the inverse only while the axes stay orthonormal; the
            // argument itself is also overwritten with the result.
            l_Vertex[0] = pVec.m_x * this.m_x.m_x + pVec.m_y * this.m_x.m_y + pVec.m_z * this.m_x.m_z;
            l_Vertex[1] = pVec.m_x * this.m_y.m_x + pVec.m_y * this.m_y.m_y + pVec.m_z * this.m_y.m_z;
            l_Vertex[2] = pVec.m_x * v.m_x + pVec.m_y * v.m_y + pVec.m_z * v.m_z;

            pVec.m_x = l_Vertex[0];
            pVec.m_y = l_Vertex[1];
            pVec.m_z = l_Vertex[2];

            return new HideVec(l_Vertex[0], l_Vertex[1], l_Vertex[2]);
        }

        /// <summary>Rotates and translates a vector.</summary>
        /// <param name="pVec">The vector.</param>
        public HideVec Transform(HideVec pVec)
        {
            HideVec l_Result = Rotate(pVec);

            l_Result.Add(l_Result, this.m_R0);
            return l_Result;

        }

        /// <summary>Re-Transforms a vector in the new coordinate system to the original coordinate
        /// (reverse CS.Transform)</summary>
        /// <param name="pVec">The vector.</param>
        public HideVec ReTransform(HideVec pVec)
        {
            HideVec l_Result = new HideVec();

            // The result of Sub is taken to be the point minus the origin before rotating back,
            // undoing Transform.
            l_Result.Sub(this.m_R0, pVec);

            l_Result = ReRotate(l_Result);

            return l_Result;
        }
        /// <summary>The multiplication operator.</summary>
        /// <param name="src">The source.</param>
        /// <param name="d">The value to multiply.</param>
        public static HideCS operator*(HideCS src, double d)
        {
            HideCS cs = new HideCS(src);

            // Scaling the axes makes them non-unit, so Rotate and ReRotate then also scale by d,
            // and ReRotate scales by d squared instead of inverting.
            cs.m_x = cs.m_x * d;
            cs.m_y = cs.m_y * d;


            cs.m_R0 = cs.m_R0 * d;

            return cs;
        }

        /// <summary>Sets the CS in an absolute manner by preset as well as modification system.</summary>
        /// <param name="pPresetWith_Root1">The preset.</param>
        /// <param name="pModifyWith_Root2">The modification system.</param>
        public void SetAndTransform(HideCS pPresetWith_Root1, HideCS pModifyWith_Root2)
        {
            if (pPresetWith_Root1 != null)
            {
                this.Set(pPresetWith_Root1);
            }

            if (pModifyWith_Root2 != null)
            {

                // The origin is rotated and then shifted by the modifier origin, i.e. it is
                // transformed as a point while the axes are only rotated.
                this.m_R0 = pModifyWith_Root2.Rotate(this.m_R0);
                this.m_x = pModifyWith_Root2.Rotate(this.m_x);
                this.m_y = pModifyWith_Root2.Rotate(this.m_y);

                this.m_R0.Add(this.m_R0, pModifyWith_Root2.R0);
            }

        }

        /// <summary>As SetAndTransform, only with reverse orientation</summary>
        /// <param name="pPresetWith_Root1">The preset.</param>
        /// <param name="pModifyWith_Root2">The modification system.</param>
        public void SetAndReTransform(HideCS pPresetWith_Root1, HideCS pModifyWith_Root2)
        {
            if (pPresetWith_Root1 != null)
            {
                this.Set(pPresetWith_Root1);
            }

            if (pModifyWith_Root2 != null)
            {
                // Shifts by the modifier origin before rotating back, the reverse order of
                // SetAndTransform.
                this.m_R0.Sub(pModifyWith_Root2.R0, this.m_R0);

                this.m_R0 = pModifyWith_Root2.ReRotate(this.m_R0);
                this.m_x = pModifyWith_Root2.ReRotate(this.m_x);
                this.m_y = pModifyWith_Root2.ReRotate(this.m_y);
            }

        }


        /// <summary>Sets up the coordinate system according to the desired wall orientation.</summary>
        /// <param name="Wnr">The wall number.</param>
        public void SetDirection(short Wnr)
        {
            // The origin stays at zero; any other wall number leaves x zero, so SetYz returns
            // early and the axes stay unchanged.
            HideVec R0 = new HideVec();
            HideVec x = new HideVec();
            HideVec z = new HideVec();
            /* directions for L-rep */
            switch (Wnr)
            {
                case 1:
                    x.m_x = 0; x.m_y = 1; x.m_z = 0;
                    break; /* top wall */
                case 4:
                    x.m_x = -1; x.m_y = 0; x.m_z = 0;
                    break; /* left wall */
                case 2:
                    x.m_x = 0; x.m_y = -1; x.m_z = 0;
                    break; /* bottom wall */
                case 3:
                    x.m_x = 1; x.m_y = 0; x.m_z = 0;
                    break; /* right wall */

            }
            z.m_x = 0; z.m_y = 0; z.m_z = 1;
            SetR0_YDir_ZDir(R0, x, z);

        }


        /// <summary>Set X and Y axis direction at once.</summary>
        /// <param name="x">The x vector.</param>
        /// <param name="y">The y vector.</param>
        public void SetXy(HideVec x, HideVec y)
        {
            if (x.IsZero())
                return;

            if (y.IsZero())
                return;

            this.m_x.Set(x);
            this.m_x.Normalize();

            this.m_y.Set(y);
            this.m_y.Normalize();

            HideVec z = new HideVec();
            z.Cross(this.m_x, this.m_y);
            // Y is rebuilt as Z cross X so it is exactly perpendicular to X even if the given Y
            // was not.
            this.m_y.Cross(z, this.m_x);
            this.m_y.Normalize();
        }

        /// <summary>Set Y and Z axis direction at once.</summary>
        /// <param name="y">The y vector.</param>
        /// <param name="z">The z vector.</param>
        public void SetYz(HideVec y, HideVec z)
        {
            if (y.IsZero())
                return;

            if (z.IsZero())
                return;

            this.m_y.Set(y);
            this.m_y.Normalize();

            // X is taken as Y cross Z, which makes X, Y and Z right-handed; z is used
            // unnormalized, so X needs normalizing afterwards.
            this.m_x.Cross(this.m_y, z);
            this.m_x.Normalize();
        }

        /// <summary>Set z and x axis direction at once.</summary>
        /// <param name="z">The z vector.</param>
        /// <param name="x">The x vector.</param>
        public void SetZx(HideVec z, HideVec x)
        {
            if (z.IsZero())
                return;

            if (x.IsZero())
                return;

            this.m_x.Set(x);
            this.m_x.Normalize();

            // The given Z is used only to derive Y, so X and Y become orthogonal while Z itself is
            // recomputed from them.
            this.m_y.Cross(z, this.m_x);
            this.m_y.Normalize();
        }

        /// <summary>BETA.Undocumented API, use at your own risk.</summary>
        /// <returns>The origin vector.</returns>
        public HideVec GetOrigin()
        {
            return this.m_R0;
        }
        /// <summary>BETA.Undocumented API, use at your own risk.</summary>
        /// <returns>The X vector.</returns>
        public HideVec GetXAxis()
        {
            return this.m_x;
        }
        /// <summary>BETA.Undocumented API, use at your own risk.</summary>
        /// <returns>The Y vector.</returns>
        public HideVec GetYAxis()
        {

            return this.m_y;
        }
        /// <summary>BETA.Undocumented API, use at your own risk.</summary>
        /// <returns>The Z vector.</returns>
        public HideVec GetZAxis()
        {
            return this.m_z();
        }
        /// <summary>BETA.Undocumented API, use at your own risk.</summary>
        /// <param name="pP">The point.</param>
        public void SetOrigin(HideVec pP)
        {
            this.m_R0.Set(pP);
        }
        /// <summary>BETA.Undocumented API, use at your own risk.</summary>
        /// <param name="pP">The vector.</param>
        public void SetXAxis(HideVec pP)
        {
            // Sets the axis without normalizing or re-orthogonalizing, so the caller must keep the
            // axes orthonormal for ReRotate to invert Rotate.
            this.m_x.Set(pP);
        }
        /// <summary>BETA.Undocumented API, use at your own risk.</summary>
        /// <param name="pP">The vector.</param>
        public void SetYAxis(HideVec pP)
        {
            this.m_y.Set(pP);
        }
    }
}
