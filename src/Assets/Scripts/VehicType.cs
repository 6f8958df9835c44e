public enum VehicType
{
    Roller,
    Walk,
    Boat,
    Cleaner,
    Bagger,
    Ballon
}
