/*
 * Declares two setting enums: a two- or four-color set, and whether probabilities show as
 * percentages or odds.
 */
using System.Configuration;
using GarsaLix.InteropServices;
using GarsaLix.Integration;
using GarsaLix.Linq;

namespace GarsaLix.Configuration
{
    public enum ColorSet { TwoColor, FourColor }
    public enum ProbabilityDisplayChoice { Percentage, Odds }
}
