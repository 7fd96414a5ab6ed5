/*
 * Provides a mutable three-component vector of doubles with tolerance-based comparisons, and a
 * list of floors built from the Revit levels of a document. HideVec stores its components in m_x,
 * m_y and m_z, which the X, Y and Z properties wrap so that XML serialization writes them as
 * attributes. Add, Sub, Cross, LinearComb and the normalizers overwrite the receiver, while the
 * operators return new vectors. BIMFloors.FillFrom has to run before GetRelevantFloors, because it
 * fills Floors in elevation order and sets the BaseFloor and TopFloor markers that
 * GetRelevantFloors uses to cut out a contiguous range.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;
using Autodesk.Revit.DB;

namespace MibeRio.LDBIM.Import
{
    /// <summary>
    /// Serializable vector whose comparisons all use the absolute tolerance Zero, so results do not
    /// scale with the size of the values.
    /// </summary>
    [Serializable]
    public class HideVec
    {
        public const double Pi = Math.PI;
        public const double Pi2 = Math.PI * 2;
        public const double Pi05 = Math.PI * 0.5;
        public const double Pi15 = Math.PI * 1.5;
        public const double BDeg2Rad = Pi / 180.0;
        public const double BRad2Deg = 180.0 / Pi;
        /// <summary>
        /// Absolute tolerance used by IsZero, IsZeroStatic, SameOrientation and the length checks
        /// in the normalizers.
        /// </summary>
        public const double Zero = 0.0000000001; /*10⁻¹⁰*/
        public const double Zero2 = 0.00000000000000000001; // 10⁻²⁰
        /// <summary>
        /// OneMin and OneMax bound the inclusive band that IsOne accepts as equal to one.
        /// </summary>
        public const double OneMin = 1.0 - Zero;
        public const double OneMax = 1.0 + Zero;
        public const double Sqr205 = 0.70710678118654760;
        public const double Infini = 1.0e30;
        public const double Limit = 1.0e10;

        public HideVec()
        {
            // A new vector starts at the origin, and the other constructors chain here before they
            // assign components.
            SetZero();
        }
        public HideVec(double x, double y, double z) : this()
        {
            X = x;
            Y = y;
            Z = z;
        }
        public HideVec(HideVec init_from) : this()
        {
            Set(init_from);
        }

        public override string ToString()
        { return X.ToString(CultureInfo.InvariantCulture) + "," + Y.ToString(CultureInfo.InvariantCulture) + "," + Z.ToString(CultureInfo.InvariantCulture); }

        public void Set(double x, double y, double z)
        {
            m_x = x;
            m_y = y;
            m_z = z;
        }
        public void Set(HideVec init_from)
        {
            m_x = init_from.m_x;
            m_y = init_from.m_y;
            m_z = init_from.m_z;
        }
        public void SetZero()
        {
            m_x = m_y = m_z = 0;
        }
        public bool IsZero()
        {
            if (!IsZero(m_x)) return false;
            if (!IsZero(m_y)) return false;
            if (!IsZero(m_z)) return false;
            return true;
        }

        /// <summary>
        /// X, Y and Z are the serialized views, and the m_ properties carry XmlIgnore so each
        /// component is written once.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("X")]
        public double X { get { return m_x; } set { m_x = value; } }
        [System.Xml.Serialization.XmlIgnore()]
        public double m_x { get; set; }
        [System.Xml.Serialization.XmlAttribute("Y")]
        public double Y { get { return m_y; } set { m_y = value; } }
        [System.Xml.Serialization.XmlIgnore()]
        public double m_y { get; set; }
        [System.Xml.Serialization.XmlAttribute("Z")]
        public double Z { get { return m_z; } set { m_z = value; } }
        [System.Xml.Serialization.XmlIgnore()]
        public double m_z { get; set; }

        public static HideVec operator *(HideVec src, double d)
        {
            return new HideVec(src.X * d, src.Y * d, src.Z * d);
        }
        public static HideVec operator +(HideVec src, HideVec add)
        {
            return new HideVec(src.X + add.X, src.Y + add.Y, src.Z + add.Z);
        }
        public static HideVec operator -(HideVec src, HideVec sub)
        {
            return new HideVec(src.X - sub.X, src.Y - sub.Y, src.Z - sub.Z);
        }

        public void Add(HideVec V1, HideVec V2)
        { // Add two vectors
            m_x = (V1.m_x + V2.m_x);
            m_y = (V1.m_y + V2.m_y);
            m_z = (V1.m_z + V2.m_z);
        }

        /// <summary>
        /// Stores the second argument minus the first: Sub(a, b) gives b - a, so (1,2,3) and
        /// (4,6,8) give (3,4,5).
        /// </summary>
        public void Sub(HideVec subtrahent_pt, HideVec minuent_pt)
        { // Substract two points
            m_x = (minuent_pt.m_x - subtrahent_pt.m_x);
            m_y = (minuent_pt.m_y - subtrahent_pt.m_y);
            m_z = (minuent_pt.m_z - subtrahent_pt.m_z);
        }

        /// <summary>
        /// Lowers each component of the passed vector in place to this vector's value where
        /// smaller, then returns a copy, so the caller's running minimum is updated as well as
        /// returned.
        /// </summary>
        public HideVec GetMinVec(HideVec pCurrentMin)
        {
            if (m_x < pCurrentMin.m_x)
                pCurrentMin.m_x = m_x;
            if (m_y < pCurrentMin.m_y)
                pCurrentMin.m_y = m_y;
            if (m_z < pCurrentMin.m_z)
                pCurrentMin.m_z = m_z;
        
            return new HideVec(pCurrentMin);
        }
        /// <summary>
        /// Mirror of GetMinVec: raises the passed vector in place and returns a copy of it.
        /// </summary>
        public HideVec GetMaxVec(HideVec pCurrentMax)
        {
            if (m_x > pCurrentMax.m_x)
                pCurrentMax.m_x = m_x;
            if (m_y > pCurrentMax.m_y)
                pCurrentMax.m_y = m_y;
            if (m_z > pCurrentMax.m_z)
                pCurrentMax.m_z = m_z;
            return new HideVec(pCurrentMax);
        }

        public void Cross(HideVec a, HideVec b)
        { // Cross product
            m_x = a.m_y * b.m_z - a.m_z * b.m_y;
            m_y = a.m_z * b.m_x - a.m_x * b.m_z;
            m_z = a.m_x * b.m_y - a.m_y * b.m_x;
        }

        /// <summary>
        /// Z component of the cross product of the XY projections, taken from DetXy.
        /// </summary>
        public double Cross2(HideVec a)
        { // Cross product of XY components
            return DetXy(a);
        }

        public double Scal(HideVec P)
        { // Create scalar
            return m_x * P.m_x + m_y * P.m_y + m_z * P.m_z;
        }

        public void LinearComb(HideVec P0, HideVec Dir, double l)
        { // Linear combinate vectors
            m_x = P0.m_x + Dir.m_x * l;
            m_y = P0.m_y + Dir.m_y * l;
            m_z = P0.m_z + Dir.m_z * l;
        }

        public double DetXy(HideVec P)
        { // Create XY determinant
            return m_x * P.m_y - m_y * P.m_x;
        }

        /// <summary>
        /// Divides by the sum of absolute components rather than the Euclidean length, so (3,4,0)
        /// becomes (3/7,4/7,0) with components summing to one in absolute value, not a unit vector;
        /// a sum below Zero sets the vector to zero.
        /// </summary>
        public void NormalizeWrong()
        { // Normalize vector
            double length = GetWrongLength();
            if (length < Zero)
            {
                SetZero();
                return;
            }
            double t = 1.0 / length;
            m_x *= t;
            m_y *= t;
            m_z *= t;
        }

        /// <summary>
        /// Same as NormalizeWrong but for X and Y only; Z is left unchanged unless the XY sum is
        /// below Zero, in which case SetZero also clears Z.
        /// </summary>
        public void NormalizeWrong2()
        { // Normalize vector
            double length = GetWrongLength2();
            if (length < Zero)
            {
                SetZero();
                return;
            }
            double t = 1.0 / length;
            m_x *= t;
            m_y *= t;
        }

        /// <summary>
        /// Euclidean normalization, so (3,4,0) becomes (0.6,0.8,0); lengths below Zero give the
        /// zero vector, and lengths already within the IsOne band are left alone.
        /// </summary>
        public void Normalize()
        {
            double length = GetLength();
            if (length < Zero)
            {
                SetZero();
                return;
            }
            else if (IsOne(length)) return; // No need to normalize
            double t = 1.0 / length;
            m_x *= t;
            m_y *= t;
            m_z *= t;
        }

        public double GetLength()
        { // Get vector length
            return Math.Sqrt(m_x * m_x + m_y * m_y + m_z * m_z);
        }
        public double GetWrongLength()
        { // Get sum of absolute components - NOT euclidian length
            return Math.Abs(m_x) + Math.Abs(m_y) + Math.Abs(m_z);
        }

        public double GetWrongLength2()
        { // Get sum of absolute components - NOT euclidian length - only XY
            return Math.Abs(m_x) + Math.Abs(m_y);
        }

        /// <summary>
        /// Sub yields pV minus this, and the vectors count as the same only if every component of
        /// that difference is below Zero in absolute value.
        /// </summary>
        public bool IsSame(HideVec pV)
        {
            HideVec v = new HideVec();
            v.Sub(this, pV);
            return v.IsZero();
        }

        /// <summary>
        /// Returns the axis index 1, 2 or 3 for X, Y or Z whatever the sign; a zero or skewed
        /// vector gives 0 because no normalized component reaches the IsOne band.
        /// </summary>
        public int IsOrthogonal()
        { // Check, if vector is parallel with one of main axes
            HideVec v = new HideVec(this);
            v.Normalize();
            if (IsOne(v.m_x)) return 1;
            if (IsOne(-v.m_x)) return 1;
            if (IsOne(v.m_y)) return 2;
            if (IsOne(-v.m_y)) return 2;
            if (IsOne(v.m_z)) return 3;
            if (IsOne(-v.m_z)) return 3;
            return 0;
        }

        /// <summary>
        /// Like IsOrthogonal but tells signs apart: +X 1, -X 2, +Y 3, -Y 4, +Z 5, -Z 6, otherwise
        /// 0.
        /// </summary>
        public int GetOrthogonal()
        {
            HideVec v = new HideVec(this);
            v.Normalize();
            if (IsOne(v.m_x)) return 1;
            else if (IsOne(-v.m_x)) return 2;
            else if (IsOne(v.m_y)) return 3;
            else if (IsOne(-v.m_y)) return 4;
            else if (IsOne(v.m_z)) return 5;
            else if (IsOne(-v.m_z)) return 6;
            else return 0;
        }
        // number approximately equals one
        public bool IsOne(double d)
        {
            // Both bounds are inclusive, so exactly OneMin or OneMax still counts as one.
            if (d < OneMin) return false;
            if (d > OneMax) return false;
            return true;
        }
        // Static function checking, if double is zero
        public static bool IsZeroStatic(double d)
        {
            // Strict comparison: a value equal to Zero is not treated as zero.
            if (Math.Abs(d) < Zero)
                return true;
            return false;
        }
        // number approximately equals zero
        public bool IsZero(double d)
        {
            if (Math.Abs(d) < Zero)
                return true;
            return false;
        }
        // Return, true, if vector has length one
        public bool IsOne()
        {
            double length = GetLength();
            if (IsOne(length)) return true;
            return false;
        }

        // Determines, if given vectors point to the same side (sign of scalar product)
        public int SameOrientation(HideVec pV)
        {
            // The threshold is absolute, so very short vectors at any angle may return 0.
            double scal = Scal(pV); // Create scalar
            if (scal > Zero)
                return 1;
            else if (scal < -Zero)
                return -1;
            return 0;
        }

        // Determines, if given vectors are collinear to each other
        public bool SameDirection(HideVec pV)
        {
            // Copies are scaled by NormalizeWrong first so the cross-product test does not depend
            // on the input magnitudes; opposite vectors also return true, and a zero input is
            // zeroed and therefore matches any vector.
            HideVec v1 = new HideVec(this);
            HideVec v2 = new HideVec(pV);
            HideVec v3 = new HideVec();
            v1.NormalizeWrong();
            v2.NormalizeWrong();
            v3.Cross(v1, v2);
            return v3.IsZero();
        }

        // Determines, if given vectors are collinear to each other
        public bool SameDirectionWithoutNormalize(HideVec pV)
        {
            // The raw cross product is tested against the absolute tolerance, so long vectors need
            // a much smaller angle to pass than short ones.
            HideVec v = new HideVec();
            v.Cross(this, pV);
            return v.IsZero();
        }

        // Get distance between two points
        public double GetDist(HideVec P)
        {
            HideVec v = new HideVec(P);
            // The operator creates a new vector here, so P is not modified.
            v -= this;
            return v.GetLength();
        }
    }
    /// <summary>
    /// One kept Revit level; FillFrom sets every member.
    /// </summary>
    public class BIMFloor
    {
        /// <summary>
        /// Position in the elevation-sorted list, counting only the levels FillFrom kept.
        /// </summary>
        public int IX { get; set; } = 0;
        public double Elevation {  get; set; }
        /// <summary>
        /// Difference in elevation to previous lower floor
        /// </summary>
        public double DZ {  get; set; }
        public string RevitLevelID { get; set; }
        public Autodesk.Revit.DB.Level RevitLevel { get; set; }
        public override string ToString()
        {
            return $"{RevitLevel?.Name} ({Elevation})";
        }
    }
    public class BIMFloors
    {
        /// <summary>
        /// If true, tries to limit list to building stories
        /// </summary>
        public bool UseBuildingStories { get; set; } = false;

        /// <summary>
        /// Ordered by ascending elevation after FillFrom.
        /// </summary>
        internal List<BIMFloor> Floors {  get; private set; } = new List<BIMFloor>();

        public BIMFloors() { Floors = new List<BIMFloor>(); }

        /// <summary>
        /// Returns the live list, not a copy, so caller edits change this object.
        /// </summary>
        public List<BIMFloor> GetFloors() { return Floors; }

        internal BIMFloor TopFloor { get; set; }
        internal BIMFloor BaseFloor { get; set; }

        /// <summary>
        /// The optional ids mark the base and top levels; those levels are kept even when the story
        /// filter would drop them.
        /// </summary>
        public void FillFrom(Document document, ElementId lowestLevelId = null, ElementId highestLevelId = null)
        {
            Floors.Clear();
            FilteredElementCollector collector = new FilteredElementCollector(document);
            collector.OfClass(typeof(Level));
            int nStories = 0;
            int nLevel = 0;
            // First pass only counts levels flagged as building stories, to decide whether
            // filtering is worthwhile.
            foreach (Level l in collector.OfType<Level>())
            {
                ++nLevel;
                if (IsBuildingStory(l)) ++nStories;
            }
            // Story filtering applies only when requested and at least two stories are flagged;
            // otherwise every level is kept.
            bool addAll = !UseBuildingStories || nStories < 2;
            BIMFloor prev = null;
            BIMFloor lowest = null;
            int ix = 0;
            foreach (Level l in collector.OfType<Level>().OrderBy(l => l.Elevation))
            {
                if (!addAll && !IsBuildingStory(l) && l.Id != lowestLevelId && l.Id != highestLevelId) continue;

                BIMFloor floor = new BIMFloor();
                floor.IX = ix++;
                if (l.Id == lowestLevelId) BaseFloor = floor;
                if (l.Id == highestLevelId) TopFloor = floor;
                // Elevation is stored in the unit that Helper.RevitToMMRounded returns, and the DZ
                // values below are differences of these stored elevations.
                floor.Elevation = Helper.RevitToMMRounded(l.Elevation);
                if (prev != null)
                {
                    var dz = floor.Elevation - prev.Elevation;
                    prev.DZ = dz;
                    floor.DZ = dz;
                }
                floor.RevitLevelID = l.UniqueId;
                floor.RevitLevel = l;
                if (lowest == null)
                {
                    lowest = floor;
                }
                prev = floor;
                Floors.Add(floor);
            }
            // Without explicit ids, the top and base default to the highest and lowest kept
            // floors.
            if (highestLevelId == null && prev != null)
            {
                TopFloor = prev;
            }
            if (lowestLevelId == null && lowest != null)
            {
                BaseFloor = lowest;
            }
        }

        /// <summary>
        /// Returns floors from BaseFloor up to and including TopFloor; with floors F0 to F4, base
        /// F1 and top F3, it gives F1, F2, F3.
        /// </summary>
        internal List<BIMFloor> GetRelevantFloors()
        {
            // When no base is set, recording starts at the first floor.
            bool record = BaseFloor == null;
            var res = new List<BIMFloor>();
            foreach (var f in Floors)
            {
                if (f == BaseFloor) record = true;
                if (record) res.Add(f);
                // The break also happens before recording starts, so a TopFloor listed below
                // BaseFloor gives an empty list; a TopFloor not in the list lets recording run to
                // the end.
                if (f == TopFloor)
                {
                    break;
                }
            }
            return res;
        }

        /// <summary>
        /// Reads the level's building story flag and treats a missing parameter, a non-integer or
        /// non-YesNo parameter, or any exception as false.
        /// </summary>
        public static bool IsBuildingStory(Level revitLevel)
        {
            try
            {
                Parameter p = revitLevel.get_Parameter(BuiltInParameter.LEVEL_IS_BUILDING_STORY);
                if (p == null) return false;
                if (p.StorageType != StorageType.Integer) return false;
                if (p.Definition.GetDataType() != SpecTypeId.Boolean.YesNo) return false;
                return p.AsInteger() != 0;
            }
            catch
            {
                return false;
            }
        }
    }
}
