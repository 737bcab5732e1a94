/*
 * Builds a car's bone collection from three kinds of records: nineteen Bone entries with travel
 * limits and a link_center point, two WheelBone entries that name a bone by id, and twenty-one
 * BoneLink entries that join two bone ids with two factors. make_stock_car_bone_val fills one
 * fresh collection by calling add_bones, add_wheelbones and add_bonelinks in that order. The two
 * public makers differ only in the collection name they pass, so the stock car and the pace car
 * get identical bone data. Every id used by wheels and links lies between 1 and 19, the same range
 * as the bone_N names.
 */
using NHostData;
using CalmeNo;

internal class CarBones
{
    /// <summary>
    /// In every bone added below, each travel_min component is at or below zero and each travel_max
    /// component is at or above zero, so a zero offset lies inside every range. Each bone also gets
    /// the same last value, 7.0.
    /// </summary>
    class Bone
    {
        public Point3D travel_min;
        public Point3D travel_max;
        public Point3D link_center;
        public float weakness;
    };
    /// <summary>
    /// Pairs a bone id with a z_scale factor; the constructor only copies its two arguments.
    /// </summary>
    class WheelBone
    {
        public WheelBone(int _bone_id, float _z_scale)
        {
            bone_id = _bone_id;
            z_scale = _z_scale;
        }
        public int bone_id;
        public float z_scale;
    };
    /// <summary>
    /// The constructor copies its four arguments in order, so calls must pass i, j, linear, planar
    /// in that order.
    /// </summary>
    class BoneLink
    {
        public BoneLink(int _i, int _j, float _linear, float _planar)
        {
            i = _i;
            j = _j;
            linear = _linear;
            planar = _planar;
        }
        public int i, j;
        public float linear;
        public float planar;
    };
    /// <summary>
    /// Apart from bone_1, bone_18 and bone_19, whose link_center x is 0, the bones come in pairs
    /// (2,3), (4,5) up to (16,17) whose link_center x values have opposite sign. Bones 1 to 11 have
    /// a positive link_center z and bones 12 to 19 a negative one.
    /// </summary>
    private static void add_bones(CValueFileObjectCollection cf)
    {
        Bone bone_1 = new Bone();
        bone_1.travel_min = new Point3D(-6.0f, -2.0f, -23.0f);
        bone_1.travel_max = new Point3D(6.0f, 4.0f, 4.0f);
        bone_1.link_center = new Point3D(0.0f, 17.0f, 92.6f);
        bone_1.weakness = 7.0f;
        cf.AddObject("bone_1", bone_1);

        Bone bone_2 = new Bone();
        bone_2.travel_min = new Point3D(-6.0f, -4.0f, -13.0f);
        bone_2.travel_max = new Point3D(2.0f, 4.0f, 2.0f);
        bone_2.link_center = new Point3D(21.2f, 17.5f, 89.8f);
        bone_2.weakness = 7.0f;
        cf.AddObject("bone_2", bone_2);

        Bone bone_3 = new Bone();
        bone_3.travel_min = new Point3D(-2.0f, -4.0f, -13.0f);
        bone_3.travel_max = new Point3D(6.0f, 4.0f, 2.0f);
        bone_3.link_center = new Point3D(-21.2f, 17.5f, 89.8f);
        bone_3.weakness = 7.0f;
        cf.AddObject("bone_3", bone_3);

        Bone bone_4 = new Bone();
        bone_4.travel_min = new Point3D(-8.0f, -5.0f, -15.0f);
        bone_4.travel_max = new Point3D(3.0f, 5.0f, 2.0f);
        bone_4.link_center = new Point3D(35.9f, 12.7f, 74.3f);
        bone_4.weakness = 7.0f;
        cf.AddObject("bone_4", bone_4);

        Bone bone_5 = new Bone();
        bone_5.travel_min = new Point3D(-3.0f, -5.0f, -15.0f);
        bone_5.travel_max = new Point3D(8.0f, 5.0f, 2.0f);
        bone_5.link_center = new Point3D(-30.9f, 17.5f, 80.4f);
        bone_5.weakness = 7.0f;
        cf.AddObject("bone_5", bone_5);

        Bone bone_6 = new Bone();
        bone_6.travel_min = new Point3D(-6.0f, -7.0f, -10.0f);
        bone_6.travel_max = new Point3D(8.0f, 7.0f, 4.0f);
        bone_6.link_center = new Point3D(32.1f, 24.5f, 53.5f);
        bone_6.weakness = 7.0f;
        cf.AddObject("bone_6", bone_6);

        Bone bone_7 = new Bone();
        bone_7.travel_min = new Point3D(-4.0f, -7.0f, -10.0f);
        bone_7.travel_max = new Point3D(6.0f, 7.0f, 4.0f);
        bone_7.link_center = new Point3D(-32.1f, 24.5f, 53.5f);
        bone_7.weakness = 7.0f;
        cf.AddObject("bone_7", bone_7);

        Bone bone_8 = new Bone();
        bone_8.travel_min = new Point3D(-8.0f, -8.0f, -12.0f);
        bone_8.travel_max = new Point3D(4.0f, 12.0f, 2.0f);
        bone_8.link_center = new Point3D(25.4f, 27.5f, 73.6f);
        bone_8.weakness = 7.0f;
        cf.AddObject("bone_8", bone_8);

        Bone bone_9 = new Bone();
        bone_9.travel_min = new Point3D(-4.0f, -8.0f, -12.0f);
        bone_9.travel_max = new Point3D(8.0f, 12.0f, 2.0f);
        bone_9.link_center = new Point3D(-24.8f, 27.5f, 73.6f);
        bone_9.weakness = 7.0f;
        cf.AddObject("bone_9", bone_9);

        Bone bone_10 = new Bone();
        bone_10.travel_min = new Point3D(-7.0f, -5.0f, -6.0f);
        bone_10.travel_max = new Point3D(4.0f, 15.0f, 2.0f);
        bone_10.link_center = new Point3D(18.3f, 31.7f, 54.4f);
        bone_10.weakness = 7.0f;
        cf.AddObject("bone_10", bone_10);

        Bone bone_11 = new Bone();
        bone_11.travel_min = new Point3D(-4.0f, -5.0f, -6.0f);
        bone_11.travel_max = new Point3D(7.0f, 15.0f, 2.0f);
        bone_11.link_center = new Point3D(-17.9f, 31.7f, 54.4f);
        bone_11.weakness = 7.0f;
        cf.AddObject("bone_11", bone_11);

        Bone bone_12 = new Bone();
        bone_12.travel_min = new Point3D(-7.0f, -2.5f, -3.0f);
        bone_12.travel_max = new Point3D(2.0f, 2.5f, 3.0f);
        bone_12.link_center = new Point3D(32.0f, 26.3f, -55.3f);
        bone_12.weakness = 7.0f;
        cf.AddObject("bone_12", bone_12);

        Bone bone_13 = new Bone();
        bone_13.travel_min = new Point3D(-2.0f, -2.5f, -3.0f);
        bone_13.travel_max = new Point3D(7.0f, 2.5f, 3.0f);
        bone_13.link_center = new Point3D(-32.0f, 26.3f, -55.3f);
        bone_13.weakness = 7.0f;
        cf.AddObject("bone_13", bone_13);

        Bone bone_14 = new Bone();
        bone_14.travel_min = new Point3D(-9.0f, -6.0f, -2.0f);
        bone_14.travel_max = new Point3D(6.0f, 6.0f, 12.0f);
        bone_14.link_center = new Point3D(30.6f, 26.6f, -79.4f);
        bone_14.weakness = 7.0f;
        cf.AddObject("bone_14", bone_14);

        Bone bone_15 = new Bone();
        bone_15.travel_min = new Point3D(-6.0f, -6.0f, -2.0f);
        bone_15.travel_max = new Point3D(9.0f, 6.0f, 12.0f);
        bone_15.link_center = new Point3D(-30.6f, 26.6f, -79.4f);
        bone_15.weakness = 7.0f;
        cf.AddObject("bone_15", bone_15);

        Bone bone_16 = new Bone();
        bone_16.travel_min = new Point3D(-9.0f, -6.0f, -2.0f);
        bone_16.travel_max = new Point3D(5.0f, 6.0f, 12.0f);
        bone_16.link_center = new Point3D(27.5f, 25.1f, -93.6f);
        bone_16.weakness = 7.0f;
        cf.AddObject("bone_16", bone_16);

        Bone bone_17 = new Bone();
        bone_17.travel_min = new Point3D(-5.0f, -6.0f, -2.0f);
        bone_17.travel_max = new Point3D(9.0f, 6.0f, 12.0f);
        bone_17.link_center = new Point3D(-27.5f, 25.1f, -93.3f);
        bone_17.weakness = 7.0f;
        cf.AddObject("bone_17", bone_17);

        Bone bone_18 = new Bone();
        bone_18.travel_min = new Point3D(-7.0f, -6.0f, -2.0f);
        bone_18.travel_max = new Point3D(7.0f, 6.0f, 12.0f);
        bone_18.link_center = new Point3D(0.0f, 24.9f, -95.0f);
        bone_18.weakness = 7.0f;
        cf.AddObject("bone_18", bone_18);

        Bone bone_19 = new Bone();
        bone_19.travel_min = new Point3D(-5.0f, -6.0f, -2.0f);
        bone_19.travel_max = new Point3D(5.0f, 14.0f, 12.0f);
        bone_19.link_center = new Point3D(0.0f, 31.4f, -75.0f);
        bone_19.weakness = 7.0f;
        cf.AddObject("bone_19", bone_19);
    }
    /// <summary>
    /// wheel_lf refers to bone 5 and wheel_rf to bone 4, a pair whose link_center x values are
    /// -30.9 and 35.9, and both use z_scale 0.5. Swapping the ids would tie each wheel to the bone
    /// on the opposite x side.
    /// </summary>
    private static void add_wheelbones(CValueFileObjectCollection cf)
    {
        cf.AddObject("wheel_lf", new WheelBone(5, 0.5f));
        cf.AddObject("wheel_rf", new WheelBone(4, 0.5f));
    }
    /// <summary>
    /// Every one of the twenty-one links is added under the same name "link", so the name does not
    /// tell them apart; only their i and j fields do. The links form two groups with nothing
    /// between them: bones 1 to 11 (positive z) link only among themselves, and bones 12 to 19
    /// (negative z) do the same. No pair of bones appears twice, in either order.
    /// </summary>
    private static void add_bonelinks(CValueFileObjectCollection cf)
    {
        cf.AddObject("link", new BoneLink(2, 1, 0.4f, 0.5f));
        cf.AddObject("link", new BoneLink(3, 1, 0.4f, 0.5f));
        cf.AddObject("link", new BoneLink(4, 2, 0.65f, 0.5f));
        cf.AddObject("link", new BoneLink(5, 3, 0.65f, 0.5f));
        cf.AddObject("link", new BoneLink(4, 6, 0.25f, 0.35f));
        cf.AddObject("link", new BoneLink(4, 8, 0.4f, 0.5f));
        cf.AddObject("link", new BoneLink(5, 7, 0.4f, 0.35f));
        cf.AddObject("link", new BoneLink(5, 9, 0.25f, 0.4f));
        cf.AddObject("link", new BoneLink(2, 8, 0.95f, 0.25f));
        cf.AddObject("link", new BoneLink(3, 9, 0.95f, 0.25f));
        cf.AddObject("link", new BoneLink(8, 10, 0.95f, 0.5f));
        cf.AddObject("link", new BoneLink(9, 11, 0.95f, 0.5f));
        cf.AddObject("link", new BoneLink(12, 14, 0.5f, 0.5f));
        cf.AddObject("link", new BoneLink(15, 13, 0.5f, 0.5f));
        cf.AddObject("link", new BoneLink(16, 14, 0.5f, 0.5f));
        cf.AddObject("link", new BoneLink(17, 15, 0.5f, 0.5f));
        cf.AddObject("link", new BoneLink(18, 16, 0.5f, 0.6f));
        cf.AddObject("link", new BoneLink(18, 17, 0.5f, 0.6f));
        // These three links into bone 19 are the only ones with planar 0.0.
        cf.AddObject("link", new BoneLink(16, 19, 0.3f, 0.0f));
        cf.AddObject("link", new BoneLink(17, 19, 0.3f, 0.0f));
        cf.AddObject("link", new BoneLink(18, 19, 0.4f, 0.0f));
    }
    /// <summary>
    /// Every helper call creates new record objects, so the stock car and pace car collections
    /// share no instances even though their values are equal.
    /// </summary>
    private static IValueFileObjectCollection make_stock_car_bone_val(string collection_name)
    {
        CValueFileObjectCollection cf = new CValueFileObjectCollection(collection_name);
        add_bones(cf);
        add_wheelbones(cf);
        add_bonelinks(cf);
        return cf;
    }
    public static IValueFileObjectCollection MakeStockCarBoneVAL()
    {
        return make_stock_car_bone_val("stock.car/bone.val");
    }
    /// <summary>
    /// Only the collection name differs from MakeStockCarBoneVAL, so any change to the bone data
    /// above changes the pace car too.
    /// </summary>
    public static IValueFileObjectCollection MakePaceCarBoneVAL()
    {
        return make_stock_car_bone_val("pacecar.car/bone.val");
    }
 }
