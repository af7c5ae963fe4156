/*
 * Five members with explicit ascending integers, from 22000 to 26200.
 */
namespace AlbeLix.Helper
{
    public enum Windows11Version
    {
        Win11_21H2 = 22000,
        Win11_22H2 = 22621,
        Win11_23H2 = 22631,
        Win11_24H2 = 26100,
        Win11_25H2 = 26200
    }
}
