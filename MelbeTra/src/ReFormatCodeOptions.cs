/*
 * Holds three reformat flags, all off by default.
 */
namespace MelbeTra
{
    public class ReFormatCodeOptions
    {
        public bool OptimizeUsings = false;
        public bool ShortenReferences = false;
        public bool DecorateModifiers = false;
    }
}
