/*
 * Names the three coordinate axes X, Y and Z as enum values.
 */
namespace Viz
{
    public enum Axis { X, Y, Z }
}
