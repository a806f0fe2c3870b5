/*
 * Renders an object graph as indented, human-readable text. Serialize dispatches in a fixed order.
 * Null becomes "<null>". Exceptions go through ExceptionDetails. Values whose type is assignable
 * to a StringifyTypes key are formatted directly. Other enumerables become an item count followed
 * by each item. Everything else becomes one line per TypeDescriptor property. Each property value
 * is first rendered into its own StringWriter so that multi-line results can be indented under the
 * property name. The static overload builds a fresh instance for each call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Text;

namespace GarsaLix.Wpf.Feedback {

    /// <summary>
    /// Provides a simple way to serialize an object tree as text.
    /// </summary>
    /// <remarks>
    /// This is convenient for serializing objects without getting into the difficulty of
    /// using <see cref="XMLSerializer"/>, and also providing somewhat human-readable output.
    /// </remarks>
    public class PrettySerializer {

        #region Constructors

        /// <summary>
        /// Constructor to initialize a new instance of the <see cref="PrettySerializer"/>.
        /// </summary>
        public PrettySerializer() {
            // Keys are matched with IsAssignableFrom, so IFormattable covers every formattable
            // type and Enum covers every enum. The format, however, is looked up by exact type, so
            // only int and long get N0; 1234567 renders as "1,234,567" under en-us.
            _stringifyTypes = new Dictionary<Type, string> {
                { typeof(IFormattable), "" },
                { typeof(string), "" },
                { typeof(long), "N0"},
                { typeof(int), "N0"},
                { typeof(bool), "" },
                { typeof(Version), "" },
                { typeof(Enum), ""},
                { typeof(CultureDetails), ""},
                { typeof(DateTime), "" },
                { typeof(TimeSpan), "" },
                { typeof(Rectangle), "" },
                { typeof(Size), "" },
                { typeof(Type), "" },
                { typeof(Assembly), "" },
            };

            // Four spaces of indentation are added per nesting level of multi-line property
            // values.
            IndentationText = "    ";
            // This probes for an en-us culture by formatting a number through a writer; if
            // anything throws, the current culture is used instead. The result is only applied to
            // the writers used for nested property values.
            try {
                _culture = CultureInfo.GetCultureInfoByIetfLanguageTag("en-us");
                var sw = new StringWriter(_culture);
                sw.Write("{0:N}", 42);
                sw.Dispose();
            } catch (Exception) {
                _culture = CultureInfo.CurrentCulture;
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets a table of types and the corresponding stringification format to use for that type.
        /// </summary>
        public Dictionary<Type, string> StringifyTypes {
            // The live dictionary is returned, so entries a caller adds affect later Serialize
            // calls on this instance.
            get { return _stringifyTypes; }
        }

        /// <summary>
        /// Gets the text used to indent by one level.
        /// </summary>
        public string IndentationText { get; set; }
        #endregion

        #region Public Implementation

        /// <summary>
        /// Serializes an object as a string.
        /// </summary>
        /// <param name="writer">Output writer.</param>
        /// <param name="tree">Object to serialize.</param>
        public void Serialize(TextWriter writer, object tree) {
            // Null counts as stringifiable here, but the null branch below is tested first.
            bool useStringification = tree == null || _stringifyTypes.Keys.Any(t => t.IsAssignableFrom(tree.GetType()));

            if (tree == null) {
                // Null -> "<null>"
                writer.Write("<null>");
            } else if (tree is Exception) {
                // Exception -> serialize its component parts
                Serialize(writer, ExceptionDetails.FromException((Exception)tree));
            } else if (useStringification) {  // Stringifiable -> as told
                if (tree != null) {
                    var types = _stringifyTypes.Keys.Where(t => t.IsAssignableFrom(tree.GetType())).ToArray();
                    Console.WriteLine(types);
                }

                string format;
                // A type matched only through a base type or interface, such as an enum or a
                // decimal, gets the empty format and so its default ToString.
                if (tree == null || !_stringifyTypes.TryGetValue(tree.GetType(), out format)) {
                    format = "";
                }
                writer.Write("{0:" + format + "}", tree);
            } else if (tree is IEnumerable) { // Collections -> count and serialize items
                var c = tree as IEnumerable;
                if (c.Cast<object>().Any()) {
                    writer.Write("<{0} items>", c.Cast<object>().Count());
                    foreach (var item in c) {
                        writer.WriteLine();
                        writer.WriteLine();
                        Serialize(writer, item);
                    }
                } else {
                    writer.Write("<none>");     // No items
                }
            } else {  // Everything else -> serialize properties
                bool isFirst = true;
                foreach (PropertyDescriptor p in TypeDescriptor.GetProperties(tree)) {
                    string name = p.DisplayName;
                    var value = p.GetValue(tree);

                    var sw = new StringWriter(_culture);
                    Serialize(sw, value);
                    string text = sw.ToString();

                    // The flag is true when the rendered value contains no CRLF; such values are
                    // written inline as name=value.
                    bool isMultilineOutput = !text.Contains("\r\n");

                    // Line breaks go between properties, never before the first.
                    if (!isFirst) {
                        writer.WriteLine();
                    } else {
                        isFirst = false;
                    }

                    if (isMultilineOutput) {
                        writer.Write("{0}={1}", name, text);
                    } else {
                        writer.Write("{0}:", name);
                        // A value spanning several lines is written as "name:" followed by each
                        // line indented; for example, an object with A=1 and B=2 under property
                        // Inner gives "Inner:", then "    A=1", then "    B=2". Deeper objects
                        // gain one more indent per level.
                        foreach (var line in text.Split(new string[] { "\r\n", }, StringSplitOptions.None)) {
                            writer.WriteLine();
                            writer.Write(this.IndentationText);
                            // The Pass/Fail labels record which steps succeeded: the encode check,
                            // the write and the hex fallback. Whenever a step throws, the line is
                            // replaced by a hex dump or by exception text.
                            if (CanEncode(line)) {
                                try {
                                    writer.Write(line);
                                } catch (Exception ex) {
                                    writer.Write("<<FALSE NEGATIVE: CanEncode(...): " + ex.ToString() + ">>");
                                    try {
                                        writer.Write("<<Unable to encode (Pass-Fail-Pass): " + CustomEncodedString(line) + ">>");
                                    } catch (Exception ex2) {
                                        writer.Write("<<Unable to encode (Pass-Fail-Fail-Pass): " + ex2.ToString() + ">>");
                                    }
                                }
                            } else {
                                try {
                                    writer.Write("<<Unable to encode (Fail-Pass): " + CustomEncodedString(line) + ">>");
                                } catch (Exception ex2) {
                                    writer.Write("<<Unable to encode (Fail-Fail-Pass): " + ex2.ToString() + ">>");
                                }

                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Serializes an object as a string.
        /// </summary>
        /// <param name="tree">Object to serialize.</param>
        /// <returns>Object description.</returns>
        public static string Serialize(object tree) {
            // The top-level StringWriter uses the current culture, not the probed one.
            var s = new PrettySerializer();
            var sw = new StringWriter();
            s.Serialize(sw, tree);
            return sw.ToString();
        }

        /// <summary>
        /// The result is true whenever UTF8.GetBytes returns and false only if it throws.
        /// </summary>
        static bool CanEncode(string line) {
            try {
                var bytes = System.Text.Encoding.UTF8.GetBytes(line);
                return bytes != null;
            } catch (Exception) {
                return false;
            }
        }

        /// <summary>
        /// Each UTF-16 code unit becomes "0x" plus four uppercase hex digits, so "Ab" gives
        /// "{0x0041,0x0062}".
        /// </summary>
        static string CustomEncodedString(string line) {
            string result = null;
            try {
                result = "{"
                     + string.Join(",", line.ToCharArray().Select(ch => (int)ch).Select(i => "0x" + i.ToString("X4")).ToArray())
                     + "}";
                return result;
            } catch (Exception ex2) {
                return "<<UNABLE TO PROVIDE CUSTOM ENCODING FOR STRING: " + ex2.ToString() + ">>";
            }
        }
        #endregion

        private Dictionary<Type, string> _stringifyTypes;
        private CultureInfo _culture;
    }
}
