/*
 * Defines bit values for grouping and filtering find results. Each combined member ORs single
 * bits, so NamespacesAndTypes is 0x04 | 0x08 = 0x0C.
 */
using JetBrains.MelbeTra.Psi;
using TextRange = JetBrains.MelbeTra.Util.TextRange;

namespace MelbeTra.FindResults.Views.Builders
{
  public enum Grouping
  {
    None = 0x00,
    Directories = 0x01,
    Files = 0x02,
    Namespaces = 0x04,
    Types = 0x08,
    TypeMembers = 0x10,
    NamespacesTypesAndMembers = Namespaces | Types | TypeMembers,
    NamespacesAndTypes = Namespaces | Types,
    TypesAndMembers = Types | TypeMembers,
    FilesAndDirectories = Files | Directories
  }

  public enum Filters
  {
    None = 0x00,
    Read = 0x01,
    Write = 0x02
  };
}
