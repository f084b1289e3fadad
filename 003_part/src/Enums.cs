/*
 * Declares the serializable enums and one interface shared across the game. Most enums are
 * numbered from zero in declaration order, so inserting or reordering members changes the integer
 * of every member after it. ContentMode, HardwareMode and SpriteBatcherFilterEdge give each single
 * member its own power of two, so members can be combined with bitwise OR.
 */
using System;
[Serializable]
public enum CauseOfDeath {
    Hit,
    KillZone,
    Eaten,
    Faint,
    OrbBeam
}

[Serializable]
public enum CharacterState {
    Idle,
    Walking,
    Turning,
    Airborne,
    Unfolding,
    Delivering,
    Dying,
    Clamped
}

/// <summary>
/// Positive, Negative and Neutral are 0, 1 and 2, the same numbers as the first three ForceCharge
/// members, so an integer cast between the two enums keeps these names.
/// </summary>
[Serializable]
public enum Charge {
    Positive,
    Negative,
    Neutral
}

[Serializable]
public enum CogSoundSize {
    Small,
    Medium,
    Big
}

/// <summary>
/// Values are declared out of numeric order: PressBuild is 16 though listed last, so the bits run
/// Alpha 1, DemoForExpo 2, DemoForHome 4, FullVersion 8, PressBuild 16, Home 32, Expo 64. No member
/// is 0.
/// </summary>
[Serializable]
public enum ContentMode {
    Alpha = 1,
    DemoForExpo = 2,
    DemoForHome = 4,
    FullVersion = 8,
    Home = 32,
    Expo = 64,
    PressBuild = 16
}

[Serializable]
public enum ControllerSet {
    Standard,
    StandardAlt,
    Custom
}

[Serializable]
public enum CornerboundMode {
    None,
    UpLeft,
    UpRight,
    DownLeft,
    DownRight
}

public interface CustomDepth {
    float Depth();
}

[Serializable]
public enum FadeMode {
    MainColor,
    TintColor
}

[Serializable]
public enum FieldShape {
    Square,
    Circular
}

[Serializable]
public enum FieldTiling {
    NoChange,
    Proportional,
    InverseProportional
}

[Serializable]
public enum FlipMode {
    Turn, TurnRight, TurnLeft, Ignore
}

[Serializable]
public enum FlowerState {
    Idle,
    Delivering
}

/// <summary>
/// Ignore takes 3, the one value here with no member of the same number in Charge.
/// </summary>
[Serializable]
public enum ForceCharge {
    Positive,
    Negative,
    Neutral,
    Ignore
}

[Serializable]
public enum GameCompletedRequirementMode {
    RequireCompleted, RequireNotCompleted
}

[Serializable]
public enum GameEventEventType {
    PlayerReset
}

[Serializable]
public enum GameEventRespondType {
    Destroy
}

/// <summary>
/// XboxOne is 128 though listed last, filling the gap between Xbox360 at 64 and Mobile at 256. For
/// example, PC | PS4 is 2 + 8 = 10.
/// </summary>
[Serializable]
public enum HardwareMode {
    Ouya = 1,
    PC = 2,
    PS3 = 4,
    PS4 = 8,
    Vita = 16,
    WiiU = 32,
    Xbox360 = 64,
    Mobile = 256,
    TegraNote = 512,
    Tegra3 = 1024,
    XboxOne = 128
}

/// <summary>
/// The Alt members repeat the first fourteen actions in the same order, so each Alt value is its
/// base value plus 14. For example, Jump is 4 and JumpAlt is 18.
/// </summary>
[Serializable]
public enum InputType {
    MoveLeft,
    MoveRight,
    MoveUp,
    MoveDown,
    Jump,
    Blink,
    Suit,
    Positive,
    Negative,
    Menu,
    Map,
    SwitchScreens,
    SuitPositive,
    SuitNegative,
    MoveLeftAlt,
    MoveRightAlt,
    MoveUpAlt,
    MoveDownAlt,
    JumpAlt,
    BlinkAlt,
    SuitAlt,
    PositiveAlt,
    NegativeAlt,
    MenuAlt,
    MapAlt,
    SwitchScreensAlt,
    SuitPositiveAlt,
    SuitNegativeAlt
}

[Serializable]
public enum Interpolation {
    Linear, Hermite
}

[Serializable]
public enum LethalSound {
    Electricity, Fire
}

[Serializable]
public enum MapElementState {
    Low,
    High,
    Pulse
}

[Serializable]
public enum MenuSet {
    MainSet,
    SlotSet,
    OptionSet,
    ControlSet,
    GraphicSet,
    AudioSet,
    TimeChooseSet,
    InGameSet,
    TitleSet,
    OverWrite,
    NoSet
}

[Serializable]
public enum MonsterNavigationDirection {
    Left,
    Right
}

[Serializable]
public enum MonsterNavigationHint {
    None,
    Left,
    LowLeft,
    Right,
    LowRight,
    InRange,
    LeftRun,
    RightRun
}

[Serializable]
public enum Orb {
    BarbariansConquered,
    BarbariansRaiding,
    BarbariansServing,
    BossesFaradeus,
    BossesFernus,
    BossesOrb,
    StoryAliance,
    StoryBreak,
    StoryWar,
    GrueCaptured,
    GrueTamed,
    GrueWild,
    KingPlanning,
    KingAlone,
    KingFailed,
    CraftIronlice,
    CraftVoltWalkers,
    CraftPlants,
    NationsAngloria,
    NationsMesmer,
    NationsMotorland,
    OlegAdopted,
    OlegGeneral,
    OlegGriefing,
    FatherFleeing,
    FatherHiding,
    FatherSeeing,
    TeslaChild,
    TeslaFather,
    TeslaSolomon,
    TowerCastle,
    TowerRuin,
    TowerTower,
    CrownCooperate,
    CrownCrowned,
    CrownGlorious
}

[Serializable]
public enum OrbRequirementMode {
    RequireTaken, RequireNotTaken
}

[Serializable]
public enum PBTriggerAreaMode {
    Always, Once
}

[Serializable]
public enum PedestalWalkDirection {
    Right,
    Left
};

[Serializable]
public enum PickupThings {
    Glove,
    Blink,
    Suit,
    Staff
}

[Serializable]
public enum PopupTest {
    Time,
    ChargeKeys,
    MoveKeys,
    SuitKey,
    BlinkKey,
    MapKey
}

[Serializable]
public enum PredatorIntent {
    Default, Idle, Approach, Walk
}

[Serializable]
public enum ProximityType {
    All, Attraction, Glow
}

[Serializable]
public enum RainyAreaMode {
    Dual, Graphical, Audible
}

[Serializable]
public enum RequireSpecialEndingMode {
    RequireSpecialEnding, RequireNotSpecialEnding
}

[Serializable]
public enum RollerAudioSourceFilterMode {
    Rotation, Movement
}

[Serializable]
public enum SceneAmbienceMode {
    Independent,
    AmbienceControllers
}

[Serializable]
public enum SimpleChildBatchType {
    Invalid,
    Main,
    SubMesh,
    Not
}

[Serializable]
public enum SoldierVariation {
    _1, _2, _3
}

[Serializable]
public enum SpecialElement {
    None,
    KeyBindContainer,
    StandardContainer
}

[Serializable]
public enum SpringButtonLimitMode {
    Recharge, Trig
}

[Serializable]
public enum SpriteBatcherColorMode {
    Standard,
    SingleTintColor,
    None
}

[Serializable]
public enum SpriteBatcherFilterEdge {
    Top = 1,
    Left = 2,
    Right = 4,
    /// <summary>
    /// All refers to Bottom before Bottom is declared, which C# allows; its value is 1 | 2 | 4 | 8
    /// = 15.
    /// </summary>
    All = Top | Left | Right | Bottom,
    Bottom = 8
}

[Serializable]
public enum SpriteBatcherMeshMode {
    BatchWithTilingSupport,
    OneClonePerMesh,
    BatchWithSingleMaterial
}

[Serializable]
public enum SpriteBatcherPackingMode {
    Padded,
    Simple
}

[Serializable]
public enum TurnDirection {
    Any,
    Left,
    Right
}

[Serializable]
public enum WalkDirection {
    Left,
    Right
}
