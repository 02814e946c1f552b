/*
 * Three ranking criteria (range, time and price), numbered 0 to 2.
 */
namespace TrainSelectApp.Model
{
    public enum MiddleType
    {
        ShortRange=0,
        ShortTime=1,
        ShortPrice=2
    }
}
