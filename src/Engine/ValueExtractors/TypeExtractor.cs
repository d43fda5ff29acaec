/*
 * Resolves a type name once, at construction, into an integer. The integer is the type's index
 * alone, or the index combined by bitwise OR with a matching extension value. GetValue returns
 * this constant regardless of context, and GetCSharpCode writes it as a number literal.
 */
using System;
using System.Text.RegularExpressions;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Scripting;
using Quest.Schema.Common.Interfaces.Types;
using Quest.Schema.Common.Interfaces.Types.Extension;
using Quest.Schema.Common.Scripter.Interfaces;

namespace Quest.Schema.Common.Scripter.Engine.ValueExtractors
{
    sealed class TypeExtractor: ValueExtractor
    {
        // Разбор имени типа
        private static readonly Regex ms_parser = new Regex(@"^((?<Name>\w+)\.)?(?<Name>\w+)$", RegexOptions.Singleline | RegexOptions.Compiled);

        private readonly int m_value;

        public TypeExtractor(string name, ScripterService service)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            //
            if (!ms_parser.IsMatch(name))
            {
                throw new Exception("Invalid type format");
            }
            //
            var groups = ms_parser.Match(name).Groups;
            var captures = groups["Name"].Captures;
            //
            if (captures.Count > 0)
            {
                string caption = captures[0].Value;
                TypeInfo obj_type;
                //
                if (!service.TryGetObjType(caption, out obj_type))
                {
                    throw new Exception(string.Format("Type '{0}' not found", captures[0].Value));
                }
                //
                m_value = obj_type.Index;
                //
                if (captures.Count > 1)
                {
                    // Определяем доп. информацию типа
                    string ext_caption = captures[1].Value.ToLowerInvariant();
                    bool found = false;
                    //
                    foreach (ExtensionInfo extInfo in obj_type.ExtensionInfos)
                    {
                        foreach (int ext in extInfo.Extensions)
                        {
                            // Extension values of 0 are skipped. The first matching value is ORed
                            // into the type index, so the result carries both.
                            if ((ext != 0) && extInfo.GetName(ext).ToLowerInvariant() == ext_caption)
                            {
                                m_value |= ext;
                                found = true;
                                break;
                            }
                        }
                        // Both loops stop at the first match, so only one extension value is ever
                        // added.
                        if (found)
                        {
                            break;
                        }
                    }
                    //
                    if (!found)
                    {
                        throw new Exception("Invalid type extention");
                    }
                }
                else
                {
                    m_value = obj_type.Index;
                }
            }
            else
            {
                throw new Exception("Invalid type format");
            }
        }

        public override object GetValue(ScriptContext context)
        {
            return m_value;
        }

        public override string GetCSharpCode(CSharpCodeContext context)
        {
            return m_value.ToString();
        }
    }
}
