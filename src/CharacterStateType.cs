public enum CharacterStateType
{
    Free = 0,        // 自由
    /// <summary>
    /// Work and Play get 1 and 2 implicitly; inserting a member above them renumbers them.
    /// </summary>
    Work,           // 作業
    Play,           // 遊ぶ
}
