namespace DeadShell
{
    public static class GameplayConsts
    {
        /// <summary>
        /// Width and height of one map grid cell in UI units.
        /// </summary>
        public const int ROOM_SIZE_UNITY = 40;
    }
}
