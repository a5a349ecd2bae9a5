namespace JALRODEX
{
    // Item option types of ItemOptionGroup.Status; they index the status arrays from 0.
    public enum Status
    {
        STR = 0,
        LUK = 1,
    }

    // Item option types of ItemOptionGroup.EnemyType; ids start at 1.
    public enum Type
    {
        Normal = 1,
        Undead = 2,
    }

    public enum WeaponType
    {
        None = 0,
        Sword = 1,
        Blade = 2,
        Mace = 3,
        Hammer = 4,
        Staff = 5,
        Gun = 6,
        MagicGun = 7,
        Broom = 8,
        Length = 9,
    }
}
