/*
 * Enumerates 30 square shape kinds, from sized rectangles such as 1x2 to grouped L, T and Z
 * variants.
 */
namespace DlcAndTroopsScripts {
public enum SquareType
{ 
    /// <summary>
    /// No values are set explicitly, so Square1x1 is 0 and SquareZ2_2 is 29.
    /// </summary>
    Square1x1,
    Square1x2,
    Square1x3,

    Square2x1,
    Square2x2,

    Square3x1,

    SquareL1_1,
    SquareL1_2,
    SquareL1_3,
    SquareL1_4,

    SquareL2_1,
    SquareL2_2,
    SquareL2_3,
    SquareL2_4,

    SquareLL_1,
    SquareLL_2,
    SquareLL_3,
    SquareLL_4,

    SquareLR_1,
    SquareLR_2,
    SquareLR_3,
    SquareLR_4,


    SquareT_1,
    SquareT_2,
    SquareT_3,
    SquareT_4,

    SquareZ1_1,
    SquareZ1_2,

    SquareZ2_1,
    SquareZ2_2
}
}
