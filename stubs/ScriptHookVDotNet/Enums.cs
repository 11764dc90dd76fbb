// Stand-in for the game's script API (not the real one): enums.
namespace GTA
{
    /// <summary>Ped bones. Values are the game's bone ids, since the mod reads numeric bone ids from its
    /// config (GetBoneIndex returns the value itself here). IKHead / SkelHead / SkelRightHand are extra
    /// names the mod uses for IK_Head / SKEL_Head / SKEL_R_Hand.</summary>
    public enum Bone
    {
        SKEL_ROOT = 0,
        SKEL_Pelvis = 11816,
        SKEL_L_Thigh = 58271,
        SKEL_L_Calf = 63931,
        SKEL_L_Foot = 14201,
        IK_L_Foot = 65245,
        MH_L_Knee = 46078,
        SKEL_R_Thigh = 51826,
        SKEL_R_Calf = 36864,
        SKEL_R_Foot = 52301,
        IK_R_Foot = 35502,
        MH_R_Knee = 16335,
        SKEL_Spine_Root = 57597,
        SKEL_Spine0 = 23553,
        SKEL_Spine1 = 24816,
        SKEL_Spine2 = 24817,
        SKEL_Spine3 = 24818,
        SKEL_L_Clavicle = 64729,
        SKEL_L_UpperArm = 45509,
        SKEL_L_Forearm = 61163,
        SKEL_L_Hand = 18905,
        IK_L_Hand = 36029,
        PH_L_Hand = 60309,
        SKEL_R_Clavicle = 10706,
        SKEL_R_UpperArm = 40269,
        SKEL_R_Forearm = 28252,
        SKEL_R_Hand = 57005,
        IK_R_Hand = 6286,
        PH_R_Hand = 28422,
        SKEL_Neck_1 = 39317,
        SKEL_Head = 31086,
        IK_Head = 12844,
        IKHead = IK_Head,
        SkelHead = SKEL_Head,
        SkelRightHand = SKEL_R_Hand,
    }

    public enum BlipColor { White = 0, Red = 1, Green = 2, Blue = 3, Yellow = 5 }

    public enum BlipSprite { Standard = 1, BigBlip = 2, PoliceOfficer = 3, Enemy = 270 }

    public enum CameraShake
    {
        Hand, SmallExplosion, MediumExplosion, LargeExplosion, Jolt, Vibrate, RoadVibration, Drunk,
        SkyDiving, FamilyDrugTrip, DeathFail,
    }

    public enum Font { ChaletLondon = 0, HouseScript = 1, Monospace = 2, ChaletComprimeCologne = 4, Pricedown = 7 }

    public enum Gender { Male, Female }

    /// <summary>Raycast filters. In the stand-in, Map hits the ground plane z = 0; the entity bits
    /// (MissionEntities, Peds1, Objects; Everything has them all) hit entities.</summary>
    public enum IntersectOptions
    {
        Everything = -1,
        Map = 1,
        MissionEntities = 2,
        Peds1 = 12,
        Objects = 16,
        Vegetation = 256,
    }

    public enum MarkerType { UpsideDownCone = 0, VerticalCylinder = 1, ThickChevronUp = 2, DebugSphere = 28 }

    public enum VehicleDoor { FrontLeftDoor, FrontRightDoor, BackLeftDoor, BackRightDoor, Hood, Trunk }

    public enum VehicleSeat { None = -3, Any = -2, Driver = -1, Passenger = 0, LeftFront = -1, RightFront = 0, LeftRear = 1, RightRear = 2 }

    public enum VehicleWindow { FrontLeftWindow, FrontRightWindow, BackLeftWindow, BackRightWindow }
}

namespace GTA.NaturalMotion
{
    /// <summary>Marker only: the namespace must exist because one mod file imports it; no type of it is used.</summary>
    public static class NaturalMotionStandIn { }
}
