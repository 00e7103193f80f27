/*
 * Implicit values are Map = 0, Info = 1, Edit = 2; reordering changes them.
 */
namespace CyvaVia.Models
{
    public enum VisibleOn
    {
        Map, Info, Edit
    }
}
