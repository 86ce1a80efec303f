public enum MovementPlayerState
{
    Idle,
    Moving
}
