namespace Engine
{
    internal static partial class NativeCalls
    {
        // The game's control indices (IS_CONTROL_PRESSED and the like, pad 0).
        internal enum controls
        {
            INPUT_CHARACTER_WHEEL = 19,
            INPUT_MULTIPLAYER_INFO = 20,
            INPUT_SPRINT = 21,
            INPUT_JUMP = 22,
            INPUT_ENTER = 23,
            INPUT_MOVE_UP_ONLY = 32,
            INPUT_MOVE_DOWN_ONLY = 33,
            INPUT_SELECT_WEAPON = 37,
            INPUT_PICKUP = 38,
            INPUT_COVER = 44,
            INPUT_RELOAD = 45,
            INPUT_TALK = 46,
            INPUT_CONTEXT = 51,
            INPUT_VEH_EXIT = 75,
            INPUT_VEH_CIN_CAM = 80,
            INPUT_VEH_NEXT_RADIO = 81,
            INPUT_VEH_PREV_RADIO = 82,
            INPUT_VEH_RADIO_WHEEL = 85,
            INPUT_MELEE_ATTACK_LIGHT = 140,
            INPUT_PARACHUTE_DEPLOY = 144,
            INPUT_PARACHUTE_DETACH = 145,
            INPUT_SELECT_WEAPON_UNARMED = 157,
            INPUT_SELECT_WEAPON_MELEE = 158,
            INPUT_SELECT_WEAPON_HANDGUN = 159,
            INPUT_SELECT_WEAPON_SHOTGUN = 160,
            INPUT_SELECT_WEAPON_SMG = 161,
            INPUT_SELECT_WEAPON_AUTO_RIFLE = 162,
            INPUT_SELECT_WEAPON_SNIPER = 163,
            INPUT_SELECT_WEAPON_HEAVY = 164,
            INPUT_SELECT_WEAPON_SPECIAL = 165,
            INPUT_CELLPHONE_UP = 172,
            INPUT_CELLPHONE_DOWN = 173,
            INPUT_CELLPHONE_LEFT = 174,
            INPUT_CELLPHONE_RIGHT = 175,
            INPUT_FRONTEND_DOWN = 187,
            INPUT_FRONTEND_UP = 188,
            INPUT_FRONTEND_LEFT = 189,
            INPUT_FRONTEND_RIGHT = 190,
            INPUT_FRONTEND_PAUSE = 199,
            INPUT_INTERACTION_MENU = 244,
        }
    }
}
