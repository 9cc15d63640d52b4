// Stand-in for the NotReorderable editor attribute (it only changes how the inspector draws a
// list): empty.
using System;

public class NotReorderable : Attribute
{
}
