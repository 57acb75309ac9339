/*
 * Which first-name list RandomName draws from.
 */
public enum Sex
{
    MALE,
    FEMALE
}
