/*
 * Wraps an AssemblyName as a value whose equality and hash follow its full display name with
 * letter case ignored, and groups static helpers for assembly names. ParseAssemblyName first tries
 * the runtime's own parser and, only if that throws FileLoadException, rebuilds the name from a
 * regex over "Name, Version=…, Culture=…, PublicKeyToken=…" text. Code bases are converted between
 * file paths and file URIs, and ChooseAssemblyName uses them to pick among candidate names: first
 * by the same path, then by the same name and exact version, then by the same name with the
 * highest version.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;

namespace JetBrains.MelbeTra.Util
{
    public sealed class AssemblyIdentity
    {
        private readonly AssemblyName myName;
        /// <summary>
        /// The full name is captured once at construction, and Equals and the cached hash both use
        /// its upper-cased invariant form, so names differing only in case, such as Foo and FOO,
        /// are equal.
        /// </summary>
        private readonly string myFullName;
        private readonly int myHashCode;

        /// <summary>
        /// The nesting enforces order: Culture is recognised only after Version, and PublicKeyToken
        /// only after Culture, so text with a Culture but no Version matches just the name group.
        /// The match is unanchored and takes the first run of word characters or dots. The token
        /// group accepts hex of any length, even though GetPublicKeyToken expects 16 digits.
        /// </summary>
        private static readonly Regex ourAssemblyNameRegex = new Regex(@"(?<name>[\w.]+)
                                                                        (\s)*
                                                                        (
                                                                            (\s)*
                                                                            ,
                                                                            (\s)*
                                                                            Version
                                                                            (\s)*
                                                                            =
                                                                            (\s)*
                                                                            (?<version>[\d.]+)
                                                                            (\s)*
                                                                            (
                                                                                (\s)*,
                                                                                (\s)*
                                                                                Culture
                                                                                (\s)*
                                                                                =
                                                                                (\s)*
                                                                                (?<culture>[\w\-]+)
                                                                                (\s)*
                                                                                (
                                                                                    (\s)*,
                                                                                    (\s)*
                                                                                    PublicKeyToken
                                                                                    (\s)*
                                                                                    =
                                                                                    (\s)*
                                                                                    (?<token>[A-Fa-f0-9]+)
                                                                                    (\s)*
                                                                                )?
                                                                                (\s)*
                                                                            )?
                                                                            (\s)*
                                                                        )?", RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);

        public AssemblyIdentity(AssemblyName assemblyName)
        {
            myName = assemblyName;
            myFullName = myName.FullName;
            // The hash is computed from the same upper-cased string that Equals compares, so equal
            // identities always hash alike.
            myHashCode = myFullName.ToUpper(CultureInfo.InvariantCulture).GetHashCode();
        }

        public override bool Equals(Object obj)
        {
            if (obj == this)
            {
                return true;
            }
            // A null or non-AssemblyIdentity argument fails the type test and yields false.
            return obj is AssemblyIdentity && string.Equals(myFullName.ToUpper(CultureInfo.InvariantCulture), ((AssemblyIdentity)obj).myFullName.ToUpper(CultureInfo.InvariantCulture));
        }

        public override int GetHashCode()
        {
            return myHashCode;
        }

        public static bool operator ==(AssemblyIdentity left, AssemblyIdentity right)
        {
            // object.Equals handles null on either side before calling the override, so two nulls
            // are equal and null against an instance is not.
            return object.Equals(left, right);
        }

        public static bool operator !=(AssemblyIdentity left, AssemblyIdentity right)
        {
            return !(left == right);
        }

        public override string ToString()
        {
            // This reads the stored AssemblyName's current FullName, which can differ from the
            // string captured for equality if that mutable object is changed later.
            return AssemblyName.FullName;
        }

        public AssemblyName AssemblyName
        {
            get
            {
                return myName;
            }
        }

        public static byte[] GetPublicKeyToken(string value)
        {
            // Each pair of hex digits becomes one byte: characters i and i+1 fill byte i/2, so 16
            // digits give an 8-byte token; upper and lower case both parse.
            Logger.Assert(value.Length == 16);
            byte[] publicKeyToken = new byte[value.Length / 2];
            for (int i = 0; i < value.Length; i += 2)
            {
                publicKeyToken[i/2] = byte.Parse(value.Substring(i, 2), NumberStyles.HexNumber);
            }
            return publicKeyToken;
        }

        /// <summary>
        /// Method returns right result only if <paramref name="assemblyFullName"/> is a valid <see cref="AssemblyName.FullName"/>.
        /// </summary>
        public static string ParseAssemblyName(string assemblyFullName, out string version, out string publicKeyToken)
        {
            // The version comes from the parsed name, and the public key token from an attached
            // key pair if there is one, otherwise from the regex.
            AssemblyName parsedName = ParseAssemblyName(assemblyFullName);
            version = parsedName.Version.ToString();
            if (parsedName.KeyPair == null || parsedName.KeyPair.PublicKey == null)
            {
                Match nameMatch = ourAssemblyNameRegex.Match(assemblyFullName);
                if (nameMatch.Success)
                {
                    Group group = nameMatch.Groups["token"];
                    // The token is returned exactly as written in the input text, not normalised,
                    // or null when the text has no PublicKeyToken part.
                    publicKeyToken = group.Success ? group.Value : null;
                }
                else
                {
                    publicKeyToken = null;
                }
            }
            else
            {
                publicKeyToken = parsedName.KeyPair.PublicKey.ToString();
            }
            // Only the simple name is returned; version and token come back through the out
            // parameters.
            return parsedName.Name;
        }

        public static AssemblyName ParseAssemblyName(string assemblyFullName)
        {
            try
            {
                // Only FileLoadException falls through to the regex fallback; exceptions of any
                // other type propagate to the caller.
                return new AssemblyName(assemblyFullName);
            }
            catch (FileLoadException)
            {
                AssemblyName assemblyName = new AssemblyName();
                // Each part is filled in only when its regex group matched, so a missing Version
                // or Culture leaves that property unset.
                Match nameMatch = ourAssemblyNameRegex.Match(assemblyFullName);
                if (nameMatch.Success)
                {
                    Group group = nameMatch.Groups["name"];
                    if (group.Success)
                    {
                        assemblyName.Name = group.Value;
                    }
                    group = nameMatch.Groups["version"];
                    if (group.Success)
                    {
                        assemblyName.Version = new Version(group.Value);
                    }
                    group = nameMatch.Groups["culture"];
                    if (group.Success)
                    {
                        string culture = group.Value;
                        // "neutral" maps to the empty culture name, which is the invariant
                        // culture; a culture name the runtime does not know makes the CultureInfo
                        // constructor throw.
                        if (culture == "neutral")
                        {
                            culture = "";
                        }
                        assemblyName.CultureInfo = new CultureInfo(culture);
                    }
                    group = nameMatch.Groups["token"];
                    if (group.Success)
                    {
                        assemblyName.SetPublicKeyToken(GetPublicKeyToken(group.Value));
                    }
                    else
                    {
                        // Without a token in the text, an empty token is set rather than the
                        // property being left unset.
                        assemblyName.SetPublicKeyToken(EmptyArray<byte>.Instance);
                    }
                    return assemblyName;
                }
                // Reached only when the text contains no word character or dot at all, for example
                // only commas and spaces.
                return null;
            }
        }

        public static void SetCodeBase(AssemblyName assemblyName, string fullPath)
        {
            // Prefixes the path with the file scheme and "://" and stores the Uri's escaped
            // absolute form; GetFileSystemPath reverses this through LocalPath.
            assemblyName.CodeBase = new Uri(Uri.UriSchemeFile + Uri.SchemeDelimiter + fullPath).AbsoluteUri;
        }

        public static FileSystemPath GetFileSystemPath(AssemblyName assemblyName)
        {
            // A name without a code base gives null rather than a path.
            string path = assemblyName.CodeBase == null ? null : new Uri(assemblyName.CodeBase).LocalPath;
            return path == null ? null : new FileSystemPath(path);
        }

        /// <summary>
        /// Three passes, each returning on its first hit. For the candidates A 1.0 (same code base
        /// as the name), A 2.0 and a 3.0: a name with that code base gets index 0; A 2.0 with no
        /// code base gets index 1; A with no version gets index 2, since names match regardless of
        /// case.
        /// </summary>
        public static AssemblyName ChooseAssemblyName(AssemblyName name, AssemblyName[] candidates, out int index)
        {
            FileSystemPath path = GetFileSystemPath(name);
            if (path != null)
            {
                for (int i = 0; i < candidates.Length; i ++)
                {
                    AssemblyName candidate = candidates[i];
                    FileSystemPath candidatePath = GetFileSystemPath(candidate);
                    if (path == candidatePath)
                    {
                        index = i;
                        return candidate;
                    }
                }
            }
            if (name.Version != null)
            {
                for (int i = 0; i < candidates.Length; i ++)
                {
                    AssemblyName candidate = candidates[i];
                    // The name must match regardless of case and the version must match exactly;
                    // the first such candidate wins.
                    if (name.Name.ToUpper(CultureInfo.InvariantCulture) == candidate.Name.ToUpper(CultureInfo.InvariantCulture) && candidate.Version == name.Version)
                    {
                        index = i;
                        return candidate;
                    }
                }
            }
            index = -1;
            for (int i = 0; i < candidates.Length; i ++)
            {
                AssemblyName candidate = candidates[i];
                if (name.Name.ToUpper(CultureInfo.InvariantCulture) == candidate.Name.ToUpper(CultureInfo.InvariantCulture))
                {
                    // The first name match seeds index, and a later one replaces it only if both
                    // versions are known and the later one is strictly higher. So [A 1.0, A 3.0, A
                    // 2.0] ends at index 1, equal versions keep the earlier candidate, and a
                    // versionless first match is never replaced.
                    if (index == -1 || candidate.Version != null && candidates[index].Version != null && candidate.Version > candidates[index].Version)
                    {
                        index = i;
                    }
                }
            }
            // No candidate shares the name, so index stays -1 and null is returned.
            if (index < 0)
            {
                return null;
            }
            return candidates[index];
        }
    }
}
