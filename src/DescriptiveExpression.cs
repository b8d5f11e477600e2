/*
 * Turns an expression such as "Route <SRC,S> to <DST,D,none>" into an XML list of text and link
 * elements, and builds a readable description from the objects assigned to its angle-bracket
 * parameters. Parse reads the comma-separated fields of each parameter into a ParameterStructure
 * list and gives every base ID (the text before the first '.') one priority number. AddParameter
 * puts a dropped object on the eligible parameter with the lowest priority, shares one
 * InputParameter among all entries with that base ID, and rotates priorities so the next drop goes
 * elsewhere. GetDescription then walks the XML and renders each link from its object's dotted
 * property path, an option value, the default text or a "[ ]" placeholder, updating the completion
 * flags. SetExpression or the expression constructor must run first, because the XML is empty
 * until then.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.IO;
using System.Collections;

namespace TallyConsoleApplication
{
	/// <summary>
	/// Parses an expression containing &lt;parameter&gt; placeholders and builds a description from the objects assigned to them.
	/// </summary>
	public class DescriptiveExpression : ICloneable
	{
		/// <summary>
		/// Name of the root element that Parse writes and that GetDescription reads with
		/// ReadStartElement.
		/// </summary>
		private const string INTERNAL_XML_HEADER = "description_xml";

		/// <summary>
		/// GetDescription sets this to true when it starts and clears it whenever it emits a
		/// placeholder or error text, so it reflects only the most recent rendering.
		/// </summary>
		private bool _completedDescription = false;
		/// <summary>
		/// Only GetDescription sets this, when a %TA link has an entry in the hash map.
		/// SetExpression resets it.
		/// </summary>
		private bool _hasTallyAreaCommand = false;
		private string _originalExpression;
		/// <summary>
		/// Holds the XML that Parse writes through a StringWriter. UpdateInternalXML replaces it
		/// with a new builder instead of editing it in place.
		/// </summary>
		private StringBuilder _xmlExpression;
		/// <summary>
		/// Used only while Parse runs. Parse closes it before returning true.
		/// </summary>
		private XmlTextWriter _internalXMLDescription;

		object ICloneable.Clone()
		{
			return Clone();
		}

		/// <summary>
		/// The two Hashtable clones are shallow, so both copies share the same InputParameter
		/// objects, and AddParameter's in-place updates on one copy show in the other. The XML is
		/// copied into a new builder so that a later SetExpression on one copy does not empty the
		/// other.
		/// </summary>
		public virtual DescriptiveExpression Clone()
		{
			DescriptiveExpression foo = (DescriptiveExpression)this.MemberwiseClone();
			foo._hashMap = (Hashtable)_hashMap.Clone();
			foo._priorityMap = (Hashtable)_priorityMap.Clone();
			if (_originalExpression != null)
			{
				foo._originalExpression = (string)_originalExpression.Clone();
			}
			foo._xmlExpression = new StringBuilder(_xmlExpression.ToString());

			List<ParameterStructure> newParamList = ParameterStructure.CloneParameterList(_parameterList);
			foo._parameterList = newParamList;

			return foo;
		}

		/// <summary>
		/// With no expression the XML stays empty, so GetDescription returns "" until SetExpression
		/// is called.
		/// </summary>
		public DescriptiveExpression()
		{
			_xmlExpression = new StringBuilder();
		}

		public DescriptiveExpression(string expression)
		{
			_xmlExpression = new StringBuilder();
			SetExpression(expression);
		}

		/// <summary>
		/// Only IsPredefinedCommand reads this list.
		/// </summary>
		private string[] predefinedCommands = { "%DT", "%DS", "%ID" };  //% commands that are internally handled
		private bool _tallyAreaParameterComplete = true;  //if the %TA parameter exists, it would need to be completed (true all the time otherwise)
		/// <summary>
		/// Maps a base parameter ID to the InputParameter assigned to it. SetExpression does not
		/// clear it, so assignments carry over to a new expression that uses the same base IDs.
		/// </summary>
		private Hashtable _hashMap = new Hashtable();
		/// <summary>
		/// Maps a base ID to the priority Parse gave it first, so repeated placeholders such as
		/// &lt;A&gt; and &lt;A.name&gt; share one priority.
		/// </summary>
		private Hashtable _priorityMap = new Hashtable();
		/// <summary>
		/// Entries appear in the order of their links in the XML. UpdateInternalXML pairs the nth
		/// link with the nth entry, so it depends on that order.
		/// </summary>
		private List<ParameterStructure> _parameterList = new List<ParameterStructure>();

		/// <summary>
		/// Stores the caller's table itself, not a copy, so both sides see later changes.
		/// </summary>
		public void SetParameterHashTable(Hashtable hash)
		{
			_hashMap = hash;
		}

		public Hashtable GetParameterHashTable()
		{
			return _hashMap;
		}

		public List<ParameterStructure> GetParameterList()
		{
			return _parameterList;
		}

		/// <summary>
		/// RemoveParameter only clears an entry's assignment and priority and never removes it from
		/// the list, so the indices stay valid while this loop runs.
		/// </summary>
		public void ClearDragDropParameters()
		{
			for (int i = 0; i < _parameterList.Count; i++)
			{
				if (!_parameterList[i].ParameterName.StartsWith("%"))
				{
					this.RemoveParameter(_parameterList[i].ParameterName);
				}
			}
		}

		/// <summary>
		/// Clears the parse results and flags before parsing. The assignments in _hashMap are kept.
		/// </summary>
		public void SetExpression(string expression)
		{
			_completedDescription = false;
			_hasTallyAreaCommand = false;
			_tallyAreaParameterComplete = true;
			_originalExpression = expression;
			// Setting Length to 0 empties the same builder instance that Parse's writer will
			// append to.
			_xmlExpression.Length = 0;
			_parameterList.Clear();
			_priorityMap.Clear();

			// A failed parse keeps none of what it built, so the expression renders as empty.
			if (expression != null && !Parse(expression))
			{
				_xmlExpression.Length = 0;
				_parameterList.Clear();
				_priorityMap.Clear();
			}
		}

		public string OriginalExpression
		{
			get {return _originalExpression;}
		}

		private string XMLExpression
		{
			get { return _xmlExpression.ToString(); }
		}

		/// <summary>
		/// An expression with no parameters always counts as complete. Otherwise the result is the
		/// flag from the last GetDescription or SetCompleteFlag, and it is false right after
		/// SetExpression.
		/// </summary>
		public bool IsComplete()
		{
			if (_parameterList.Count == 0)
			{
				return true;
			}
			else
			{
				return _completedDescription;
			}
		}

		public void SetCompleteFlag(bool state)
		{
			_completedDescription = state;
		}

		public bool HasTallyAreaCommand()
		{
			return _hasTallyAreaCommand;
		}

		public bool IsTallyAreaParameterComplete()
		{
			return _tallyAreaParameterComplete;
		}

		#region Internal Methods

		/// <summary>
		/// Reads quoted text starting at index 0. Each quote toggles capture, and the first
		/// unquoted character that is not a quote ends the scan. For example, "ab""c"x gives abc.
		/// An unclosed quote returns false. Input that does not start with a quote gives an empty
		/// string and true.
		/// </summary>
		private bool ReadLiteral(string expression, ref string literalString)
		{
			string output = "";
			bool isParsingValue = false;

			for (int idx = 0; idx < expression.Length; idx++)
			{
				if (expression[idx] == '"')
				{
					isParsingValue = !isParsingValue;
				}
				else
				{
					if (isParsingValue == true)
					{
						output += expression[idx].ToString();
					}
					else
					{
						break;
					}
				}
			}

			if (isParsingValue == true)
			{
				return false;
			}

			literalString = output;
			return true;
		}

		/// <summary>
		/// Expects the text to start at '&lt;' and returns the characters before the matching
		/// '&gt;'. For example, "&lt;A,S&gt;rest" gives "A,S". It returns false for a second '&lt;'
		/// before '&gt;', a '&gt;' before any '&lt;', or a missing '&gt;'.
		/// </summary>
		private bool ReadParameter(string expression, ref string parameterString)
		{
			string output = "";
			bool isParsingValue = false;

			for (int idx=0; idx<expression.Length; idx++)
			{
				if (expression[idx] == '<')
				{
					if (isParsingValue == false)
					{
						isParsingValue = true;
					}
					else
					{
						return false;  //sentence structure wrong
					}
				}
				else if (expression[idx] == '>')
				{
					if (isParsingValue == true)
					{
						isParsingValue = false;
						break;
					}
					else
					{
						return false;  //sentence structure wrong
					}
				}
				else
				{
					if (isParsingValue == true)
					{
						output += expression[idx].ToString();
					}
					else
					{
						break;
					}
				}
			}

			if (isParsingValue == true)
			{
				return false;
			}

			parameterString = output;
			return true;
		}

		/// <summary>
		/// Matching ignores case. It is true for an exact command or for a command followed by '.',
		/// so "%dt" and "%DT.x" both match "%DT".
		/// </summary>
		public bool IsPredefinedCommand(string parameterID)
		{
			foreach (string cmd in predefinedCommands)
			{
				if ( (String.Compare(cmd, parameterID, true) == 0) || (parameterID.StartsWith(cmd + ".", StringComparison.OrdinalIgnoreCase)) )
				{
					return true;
				}
			}
			return false;
		}

		//generates XML meta data for the expression to assist with object creation
		private bool Parse(string expression)
		{
			string plainText = "";
			string param = "";
			string[] tokens = null;
			// Each new base ID gets the next number starting at 1. For "<A> <B> <A.name>", A gets
			// 1, B gets 2 and A.name reuses 1.
			int currentPriority = 1;  //priority numbers used to quickly determine where to place incoming drag-and-drop objects
			try
			{
				// The writer appends to _xmlExpression, which SetExpression has already emptied.
				_internalXMLDescription = new XmlTextWriter(new StringWriter(_xmlExpression));
				_internalXMLDescription.Formatting = Formatting.Indented;
				_internalXMLDescription.Indentation = 2;
				_internalXMLDescription.WriteStartElement(INTERNAL_XML_HEADER);

				for (int idx=0; idx<expression.Length; idx++)
				{
					switch (expression[idx])
					{
						case '<':
							// A doubled "<<" is a literal '<' and does not start a parameter.
							if (idx+1 < expression.Length && expression[idx+1] == '<')
							{
								plainText += '<';
								idx++;
							}
							else
							{
								if (ReadParameter(expression.Substring(idx), ref param))
								{
									tokens = Utils.SplitStringByDelimiter(param, ',');
									// Moves idx onto the closing '>' and the loop's increment
									// steps past it. For "<A,S>", param is "A,S" (length 3), so
									// idx moves ahead 4 from the '<'.
									idx += param.Length + 1;

									// Pending plain text is written before the link so the text
									// and link elements keep their order in the source.
									if (plainText.Length > 0)
									{
										XMLAddText(_internalXMLDescription, plainText);
										plainText = "";
									}

									ParameterStructure param_obj = new ParameterStructure();

									// A parameter with zero tokens or with six or more tokens is
									// dropped. No link or list entry is made, so it adds nothing
									// to the description.
									if ((tokens.Length == 0) || (tokens.Length >= 6))
									{
										continue;
									}

									// The fields come in this order: name, validation code,
									// default text, required flag, field delimiter. Missing
									// trailing fields keep the ParameterStructure defaults.
									if (tokens.Length >= 1)
									{
										param_obj.ParameterName = tokens[0];
									}

									if (tokens.Length >= 2)
									{
										param_obj.ValidationCode = (tokens[1]);
									}

									if (tokens.Length >= 3)
									{
										param_obj.DefaultText = tokens[2];
									}

									if (tokens.Length >= 4)
									{
										// Only n, no, opt, f (ignoring case) or "0" make the
										// parameter optional. Any other fourth token, such as
										// "yes" or "", marks it required.
										if ((tokens[3].Equals("n", StringComparison.OrdinalIgnoreCase)) ||
											(tokens[3].Equals("no", StringComparison.OrdinalIgnoreCase)) ||
											(tokens[3].Equals("opt", StringComparison.OrdinalIgnoreCase)) ||
											(tokens[3].Equals("f", StringComparison.OrdinalIgnoreCase)) ||
											(tokens[3] == "0"))
										{
											param_obj.Required = false;
										}
										else
										{
											param_obj.Required = true;
										}
									}

									if (tokens.Length >= 5)
									{
										param_obj.FieldDelimiter = (tokens[4]);
									}

									//check the hash table first
									string parameterBase = GetParameterID(param_obj.ParameterName);
									// The priority is keyed by base ID, so every placeholder for
									// the same object shares one priority.
									if (!_priorityMap.ContainsKey(parameterBase))
									{
										_priorityMap[parameterBase] = currentPriority;
										param_obj.PriorityLevel = currentPriority;
										currentPriority++;
									}
									else
									{
										param_obj.PriorityLevel = (int)_priorityMap[parameterBase];
									}

									_parameterList.Add(param_obj);
									XMLAddLink(_internalXMLDescription, param_obj);
								}
								else //sentence structure wrong
								{
									return false;
								}
							}
							break;
						// A single '>' outside a parameter is dropped. ">>" gives a literal '>'.
						case '>':  //can be ignored unless it is preceded in a row, in which case it is pure text
							if (idx+1 < expression.Length && expression[idx+1] == '>')
							{
								plainText += '>';
								idx++;
							}
							break;

						default:
							plainText += expression[idx];
							break;
					}
				}
				// Writes any text after the last parameter.
				if (plainText.Length > 0)
				{
					XMLAddText(_internalXMLDescription, plainText);
					plainText = "";
				}
				// If parsing returns false or throws partway, SetExpression empties the unfinished
				// XML and the parameters read so far.
				_internalXMLDescription.WriteEndElement();

				// Closing flushes the writer into _xmlExpression. GetDescription reads the builder
				// afterwards, so the text must be in it by then.
				_internalXMLDescription.Close();

				return true;
			}
			catch (Exception ex)
			{
				// The exception is logged and false is returned, so SetExpression throws away the
				// partial XML and parameters.
				Trace.WriteException(ex, false);
			}

			return false;
		}

		/// <summary>
		/// The text goes in CDATA so that characters such as '&amp;' reach GetDescription without
		/// escaping.
		/// </summary>
		private void XMLAddText(XmlTextWriter xml, string text)
		{
			xml.WriteStartElement("text");
			xml.WriteCData(text);
			xml.WriteEndElement();
		}

		/// <summary>
		/// Writes one link holding the parameter's five fields in the order GetDescription expects.
		/// Each field is a child element, and the link's end tag is what makes GetDescription
		/// render the link.
		/// </summary>
		private void XMLAddLink(XmlTextWriter xml, ParameterStructure p)
		{
			xml.WriteStartElement("link");
			xml.WriteStartElement("parameter_name");
			xml.WriteCData(p.ParameterName);
			xml.WriteEndElement();

			xml.WriteStartElement("validation_code");
			xml.WriteCData(p.ValidationCode);
			xml.WriteEndElement();

			xml.WriteStartElement("default_text");
			xml.WriteCData(p.DefaultText);
			xml.WriteEndElement();

			xml.WriteStartElement("required");
			// WriteValue writes the bool as "true" or "false", and GetDescription reads it back
			// with ReadContentAsBoolean.
			xml.WriteValue(p.Required);
			xml.WriteEndElement();

			xml.WriteStartElement("field_delimiter");
			xml.WriteCData(p.FieldDelimiter);
			xml.WriteEndElement();
			
			xml.WriteEndElement();
		}
		#endregion
		#region XSL Transformation

		public string GetDescription()
		{
			string description = "";  //description element
			string parameterID = "";  //id element
			string validationKey = "";  //validation_code element
			string parameterDefaultString = ""; //default_text element
			string delimiter = "";
			bool parameterRequired = true;  //required element

			// readLock is static, so GetDescription calls on every instance run one at a time.
			lock (readLock)
			{
				_completedDescription = true; //so far...

				// For an empty XML the flag stays true and no text is produced.
				if (XMLExpression.Length == 0)
				{
					return "";
				}

				try
				{
					using (XmlTextReader reader = new XmlTextReader(new StringReader(XMLExpression)))
					{
						reader.WhitespaceHandling = WhitespaceHandling.None;
						reader.MoveToContent();

						// Moves past the root start tag. The loop then handles each child until
						// the reader reaches EOF after the root's end tag.
						reader.ReadStartElement(INTERNAL_XML_HEADER);

						while (!reader.EOF)
						{
							string nodeName = reader.Name;

							// An empty field element resets its variable to the default used
							// between links. ReadStartElement then consumes the element.
							if (reader.IsEmptyElement)
							{
								if (reader.Name == "parameter_name")
									parameterID = "";
								else if (reader.Name == "validation_code")
									validationKey = "";
								else if (reader.Name == "default_text")
									parameterDefaultString = "";
								else if (reader.Name == "required")
									parameterRequired = true;
								else if (reader.Name == "field_delimiter")
									delimiter = "";
								reader.ReadStartElement();
							}
							else
							{
								if (reader.NodeType == XmlNodeType.Element)
								{
									nodeName = reader.Name;
									// Consumes the start tag so that ReadString and the
									// ReadContentAs calls read the element's CDATA or text,
									// leaving the reader on the end tag.
									reader.ReadStartElement(nodeName);
									switch (nodeName)
									{
										case "text":
											// Plain text segments go into the description
											// unchanged.
											description += reader.ReadContentAsString();
											break;

										case "parameter_name":
											parameterID = reader.ReadString(); 
											break;

										case "validation_code":
											validationKey = reader.ReadString();
											break;

										case "default_text":
											parameterDefaultString = reader.ReadString();
											break;

										case "node_type":
											reader.ReadString();
											break;

										case "required":
											parameterRequired = reader.ReadContentAsBoolean();
											break;

										case "field_delimiter":
											delimiter = reader.ReadString();
											break;

										default:
											break;
									}
								}
								else if (reader.NodeType == XmlNodeType.EndElement)
								{
									// The fields of a link are complete only when its end tag is
									// reached, so the value is rendered here from the gathered
									// variables.
									if (reader.Name == "link")
									{
										string parameterBase = GetParameterID(parameterID);

										// The lookup uses the base ID, so <SRC> and <SRC.name>
										// both use the object assigned to SRC.
										if (_hashMap[parameterBase] != null)  //existing item in hashmap (from a previous parsing of the description)
										{
											if (((InputParameter)_hashMap[parameterBase]).objectReference != null)
											{
												// The delimiter is added only in front of an
												// object's text, never in front of a placeholder or
												// default.
												if (!string.IsNullOrEmpty(delimiter))
												{
													description += delimiter;
												}
												// The full parameterID is passed so that
												// GetObjectProperties can follow the property path
												// after the first '.'.
												description += GetObjectProperties(parameterID, ((InputParameter)_hashMap[parameterBase]).objectReference, ((InputParameter)_hashMap[parameterBase]).objectType);
												if (parameterBase == "%TA")
												{
													_hasTallyAreaCommand = true;
													_tallyAreaParameterComplete = true;
												}
											}
											else
											{
												//object reference was set to null, likely the result of an object being deleted
												//while a description was trying to describe the object!
												if (parameterBase == "%TA")
												{
													_hasTallyAreaCommand = true;
													_tallyAreaParameterComplete = false;
												}
												// A required parameter whose object reference is
												// null shows "[ ]" and makes the description
												// incomplete. An optional one adds nothing.
												if (parameterRequired == true)  //print plain brackets
												{
													description += "[ ]";
													_completedDescription = false;
												}
											}
										}
										else if (parameterBase == "%OP")
										{
											//option command allows %OP.option to auto complete itself with inserting known text
											string[] tokens = parameterID.Split(new char[] { '.' });
											if (tokens.Length == 1)
											{
												description += "[missing option name for %OP]";
												_completedDescription = false;
											}
											else if (Session.ExistsOptionName(tokens[1]))
											{
												description += Session.GetOptionValue(tokens[1]);
											}
											else
											{
												description += "[undefined option: " + tokens[1] + "]";
												_completedDescription = false;
											}
										}
										else if (parameterDefaultString != "")
										{
											description += parameterDefaultString;
											if (parameterRequired)
											{
												_completedDescription = false;
											}
										}
										else if (parameterRequired)  //print plain brackets
										{
											description += "[ ]";
											// An unassigned parameter with validation code TMI
											// shows "[ ]" but does not make the description
											// incomplete.
											if (validationKey != "TMI")
											{
												_completedDescription = false;
											}
										}

										// Resets the gathered fields so that the next link does
										// not inherit values this link set.
										parameterDefaultString = "";
										validationKey = "";
										parameterID = "";
										parameterRequired = true;
										delimiter = "";
									}

									if (reader.IsEmptyElement == false)
									{
										// Consumes the end tag, whether it belongs to a link or to
										// a field, so the loop moves on to the next node.
										reader.ReadEndElement();
									}
								}
							}
						}
					}
				}
				catch (Exception ex)
				{
					// On a read error the text built so far is returned.
					Trace.WriteException(ex, false);
				}
			}

			return description;
		}

		/// <summary>
		/// Reads a numeric index from a property token. For "iospec[2]" (length 9, '[' at 6) the
		/// substring starts at 7 with length 9-6-2=1, giving 2. A '[' at position 0, a missing
		/// final ']' or a non-numeric index returns false and leaves idx unchanged.
		/// </summary>
		private bool GetPropertyIndex(string p, ref int idx)
		{
			int i = p.IndexOf("[");
			if (i > 0 && p[p.Length - 1] == ']')
			{
				string idxStr = p.Substring(i + 1, p.Length - i - 2);
				if (Utils.IsNumeric(idxStr))
				{
					idx = Convert.ToInt32(idxStr);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Same bracket rule as GetPropertyIndex but the content is not checked, so "obj[Cam 1]"
		/// gives "Cam 1".
		/// </summary>
		private bool GetPropertyString(string p, ref string s)
		{
			int i = p.IndexOf("[");
			if (i > 0 && p.EndsWith("]"))
			{
				s = p.Substring(i + 1, p.Length - i - 2);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Wraps the referenced object in the DE wrapper for its runtime type. The first matching
		/// "is" test wins, so if one of these types derives from a later one, the earlier branch
		/// handles it. A null reference or an unlisted type gives null.
		/// </summary>
		private DEobject CreateDEObject(object reference, string nodeType)
		{
			DEobject DEObject = null;

			if (reference != null)
			{
				if (reference is Source)
				{
					DEObject = new DEsource((Source)reference);
				}
				else if (reference is InputDefinition)
				{
					DEObject = new DEinputdefinition((InputDefinition)reference);
				}
				else if (reference is Destination)
				{
					DEObject = new DEdestination((Destination)reference);
				}
				else if (reference is IOSpec)
				{
					DEObject = new DEsrcdest((IOSpec)reference, nodeType);
				}
				else if (reference is PortDevice)
				{
					DEObject = new DEport((PortDevice)reference);
				}
				else if (reference is TallyArea)
				{
					DEObject = new DEtallyarea((TallyArea)reference);
				}
				else if (reference is TallyTypeSpec)
				{
					DEObject = new DEtallytype(((TallyTypeSpec)reference).TallyArea, ((TallyTypeSpec)reference).TallyType);
				}
				else if (reference is StatusDeviceControlExpression)
				{
					DEObject = new DEstatusexpression((StatusDeviceControlExpression)reference, nodeType);
				}
				else if (reference is GlobalExpression)
				{
					DEObject = new DEsubroutine((GlobalExpression)reference);
				}
				else if (reference is ControlExpression)
				{
					DEObject = new DEoutputexpression((ControlExpression)reference);
				}
				else if (reference is RCPButton)
				{
					DEObject = new DErcpButton((RCPButton)reference);
				}
				else if (reference is RCPPanelObject)
				{
					DEObject = new DErcppanel((RCPPanelObject)reference);
				}
				else if (reference is TallyMapInputParameterObject)
				{
					DEObject = new DEtallymapinput((TallyMapInputParameterObject)reference, this);
				}
				else if (reference is GPIGroupSpec)
				{
					// The wrapper receives the group's first InputCount entries from Input.
					GPIGroupSpec gpiGroupSpec = (GPIGroupSpec)reference;
					List<GPISpec> gpis = new List<GPISpec>();
					for (int i = 0; i < gpiGroupSpec.InputCount; i++)
					{
						gpis.Add(gpiGroupSpec.Input[i]);
					}
					DEObject = new DEgpi(gpis);
				}
				else
				{
					DEObject = null;
				}
			}

			return DEObject;
		}

		/// <summary>
		/// Renders a dotted parameter such as "SRC.iospec[1].name". Token 0 is the parameter name
		/// and is skipped. Each later token either moves to another wrapper (iospec, ioname,
		/// resource, number[], port, obj[], a tally type with an index) or returns a string at
		/// once. If every token moves to a wrapper, the last wrapper's DefaultEvaluation is
		/// returned.
		/// </summary>
		private string GetObjectProperties(string parameter, object reference, string nodeType)
		{
			int idx = 0;
			string[] tokens = parameter.Split(new char[] { '.' });
			int tokenIndex = 0;
			DEobject DEObject = null;

			if (reference == null)
			{
				return "?";
			}

			// A "Generic" object is rendered with ToString, and any property path is ignored.
			if (nodeType == "Generic")
			{
				if (reference != null)
				{
					return reference.ToString();
				}
				return "";
			}


			DEObject = CreateDEObject(reference, nodeType);
			// An unwrappable type shows an error in the text and makes the description incomplete.
			if (DEObject == null)
			{
				_completedDescription = false;
				return "[unknown object type: " + nodeType + "]";
			}

			string expressionType = "";
			// A parameter with no '.' renders the object's default text.
			if (tokens.Length == 1)
			{
				return DEObject.DefaultEvaluation;
			}
			while (tokenIndex < tokens.Length)
			{
				if (tokenIndex > 0)
				{
					// Keywords are compared in lower case. Branches that need the user's own text
					// (overridename=, '#' macros, tally type names, obj[...]) take it from the
					// original token so its case is kept.
					expressionType = tokens[tokenIndex].ToLower();

					if (expressionType.StartsWith("iospec[") || expressionType == "iospec")
					{
						// A bare "iospec" moves to the collection wrapper, and "iospec[n]" then
						// indexes it. The same pattern holds for ioname, resource and number[n].
						DEObject = DEObject.GetIOSpec();
						if (DEObject != null && GetPropertyIndex(expressionType, ref idx))
						{
							DEObject = DEObject[idx];
						}
					}
					else if (expressionType.StartsWith("ioname[") || expressionType == "ioname")
					{
						DEObject = DEObject.GetIOName();
						if (DEObject != null && GetPropertyIndex(expressionType, ref idx))
						{
							DEObject = DEObject[idx];
						}
					}
					else if (expressionType.StartsWith("resource[") || expressionType == "resource")
					{
						DEObject = DEObject.GetResource();
						if (DEObject != null && GetPropertyIndex(expressionType, ref idx))
						{
							DEObject = DEObject[idx];
						}
					}
					else if (expressionType.StartsWith("number["))
					{
						DEObject = DEObject.GetGPINumber();
						if (DEObject != null && GetPropertyIndex(expressionType, ref idx))
						{
							DEObject = DEObject[idx];
						}
					}
					else if (expressionType == "number")
					{
						return DEObject.Number;
					}
					else if (expressionType == "port")
					{
						DEObject = DEObject.Port;
					}
					else if (expressionType == "name")
					{
						return DEObject.Name;
					}
					else if (expressionType == "resource")
					{
						return DEObject.Resource;
					}
					else if (expressionType == "long")
					{
						// Falls back from Long to Short to Name, using the first one that is not
						// empty.
						string ret = DEObject.Long;
						if (string.IsNullOrEmpty(ret))
						{
							ret = DEObject.Short;
							if (string.IsNullOrEmpty(ret))
							{
								ret = DEObject.Name;
							}
						}
						return ret;
					}
					else if (expressionType == "short")
					{
						string ret = DEObject.Short;
						if (string.IsNullOrEmpty(ret))
						{
							ret = DEObject.Name;
						}
						return ret;
					}
					else if (expressionType == "stylea")
					{
						return DEObject.StyleA;
					}
					else if (expressionType == "styleb")
					{
						return DEObject.StyleB;
					}
					else if (expressionType == "start")
					{
						return DEObject.Start;
					}
					else if (expressionType == "length")
					{
						return DEObject.Length;
					}
					else if (expressionType == "listl")
					{
						return DEObject.ListL;
					}
					else if (expressionType == "tsiname")
					{
						return DEObject.TSIName;
					}
					else if (expressionType == "tsiid")
					{
						return DEObject.TSIID;
					}
					else if (expressionType == "connector")
					{
						return DEObject.Connector;
					}
					else if (expressionType == "description")
					{
						return DEObject.Description;
					}
					else if (expressionType == "content1")
					{
						return DEObject.Content1;
					}
					else if (expressionType == "content2")
					{
						return DEObject.Content2;
					}
					else if (expressionType == "btindex" || expressionType == "bti")
					{
						return DEObject.RCPIndex;
					}
					else if (expressionType == "btnumber" || expressionType == "btn")
					{
						return DEObject.RCPNumber;
					}
					else if (expressionType == "btbitmap" || expressionType == "btm")
					{
						return DEObject.RCPBitmap;
					}
					else if (expressionType == "gpi")
					{
						return DEObject.GPI;
					}
					else if (expressionType == "lgindex" || expressionType == "lgi")
					{
						return DEObject.LogicalIndexInGroup;
					}
					else if (expressionType == "lgnumber" || expressionType == "lgn")
					{
						return DEObject.LogicalNumberInGroup;
					}
					else if (expressionType == "lgbitmap" || expressionType == "lgm")
					{
						return DEObject.LogicalBitmapInGroup;
					}
					else if (expressionType == "grindex" || expressionType == "gri")
					{
						return DEObject.GroupIndex;
					}
					else if (expressionType == "grnumber" || expressionType == "grn")
					{
						return DEObject.GroupNumber;
					}
					else if (expressionType == "id")
					{
						return DEObject.ID;
					}
					else if (expressionType.StartsWith("overridename="))
					{
						// "overridename=" is 13 characters, so the override name is whatever
						// follows it. A token with nothing after the '=' gives null.
						if (expressionType.Length > 13)
						{
							return DEObject.GetOverrideName(tokens[tokenIndex].Substring(13));
						}
						return null;
					}
					else if (DEObject.GetType() == typeof(DEtallymapinput))
					{
						if (expressionType.StartsWith("obj["))
						{
							string propertyIndex = "";

							if (GetPropertyString(tokens[tokenIndex], ref propertyIndex))
							{
								object newReference = DEObject.GetObject(propertyIndex);
								if (newReference != null)
								{
									// Continues the path on the object named in obj[...]. nodeType
									// becomes null, and reference is updated so that a later tally
									// area step casts the new object.
									DEObject = CreateDEObject(newReference, null);
									reference = newReference;
								}
								else
								{
									_completedDescription = false;
									return "[parameter '" + propertyIndex + "' does not exist?]";
								}
							}
							else
							{
								_completedDescription = false;
								return "[invalid parameter specified for property 'obj']";
							}
						}
						else
						{
							_completedDescription = false;
							return "[property '" + expressionType + "' not recognized for this object]";
						}
					}
					else if (DEObject.GetType() == typeof(DErcpButton))
					{
						if (expressionType.Length > 1 && expressionType[0] == '#')
						{
							return DEObject.GetRCPMacroDefinition(tokens[tokenIndex].Substring(1));
						}
						else
						{
							_completedDescription = false;
							return "[unrecognized rcp button property " + expressionType + "]";
						}
					}
					else if (DEObject.GetType() == typeof(DEtallyarea))
					{
						// Relies on the earlier "is TallyArea" test in CreateDEObject, which is
						// the only way a DEtallyarea is made, so this cast matches the wrapper.
						TallyArea tallyA = (TallyArea)reference;

						string tallyType;
						string tallyIndex = tokens[tokenIndex];
						if (tallyIndex.IndexOf("[") > 0 && tallyIndex.EndsWith("]"))
						{
							// The '[' index comes from the lowered token, which has the same
							// length, so it also fits the original text. For example, "Program[0]"
							// gives tally type "Program".
							tallyType = tallyIndex.Substring(0, expressionType.IndexOf("["));
						}
						else
						{
							tallyType = tallyIndex;
						}

						if (!string.IsNullOrEmpty(tallyType))
						{
							if (!tallyA.pkTallyTypesHash.ContainsKey(tallyType))
							{
								_completedDescription = false;
								return "[unrecognized tally type " + tallyType + "]";
							}

							List<IOSpec> iospecarray = new List<IOSpec>();

							foreach (Destination dest in ((TallyAreaEntry)tallyA.pkTallyTypesHash[tallyType])._destinationList)
							{
								// Only destinations that are not null and are still in
								// Tables.destList count, so the index n in "Type[n]" counts only
								// those remaining destinations.
								if (dest != null && Tables.destList.Contains(dest))
								{
									iospecarray.Add(new IOSpec(dest.DeviceOutput));
								}
							}

							if (GetPropertyIndex(expressionType, ref idx))
							{
								if (idx < 0)
								{
									_completedDescription = false;
									return "[dest index cannot be less than 0]";
								}
								if (idx < iospecarray.Count)
								{
									DEObject = new DEiospec(iospecarray[idx]);
								}
								else
								{
									// An index past the last remaining destination renders as
									// empty and does not make the description incomplete.
									return "";  //invalid tally area selection or eventual setting of tt = 'unused'
								}
							}
							else
							{
								//show check box string (index if str is a tally area tally type)

								BindingList<TallyArea> listA = null;
								if (Tables.legacyTallyAreaList.Contains(tallyA))
								{
									listA = Tables.legacyTallyAreaList;
								}
								else if (Tables.multiCRTallyAreaList.Contains(tallyA))
								{
									listA = Tables.multiCRTallyAreaList;
								}

								if (listA != null)
								{
									// Returns the 1-based position of the tally type among the
									// area's associated types. The second associated type gives
									// "2".
									for (int x = 0; x < listA.Count; x++)
									{
										if (listA[x] == tallyA)
										{
											List<TallyType> assocTallyTypes = tallyA.GetAssociatedTallyTypes();
											for (int num = 0; num < assocTallyTypes.Count; num++)
											{
												if (assocTallyTypes[num].Name == tallyType)
												{
													return (num + 1).ToString();
												}
											}
										}
									}
									_completedDescription = false;
									return "[unknown tally type " + tallyType + "]";
								}
								else
								{
									_completedDescription = false;
									return "[unknown tally area " + tallyA.Name + "]";
								}
							}
						}
						else
						{
							_completedDescription = false;
							return "[missing tally type name]";
						}
					}
					else
					{
						_completedDescription = false;
						return "[unrecognized object property " + expressionType + "]";
					}
				}

				// A step that moved to a missing wrapper stops the path with an error naming that
				// step.
				if (DEObject == null)
				{
					_completedDescription = false;
					return "[invalid object - cannot continue from " + expressionType + "]";
				}
				tokenIndex++;
			}

			return DEObject.DefaultEvaluation;
		}
		#endregion

		/// <summary>
		/// Returns the text before the first '.', for example "SRC.name" gives "SRC". A string with
		/// no '.', or with '.' as its first character, is returned whole.
		/// </summary>
		public static string GetParameterID(string parameter)
		{
			int i = parameter.IndexOf(".");
			if (i > 0)
			{
				return parameter.Substring(0, i);
			}

			return parameter;
		}

		/// <summary>
		/// Returns -1 for an empty list.
		/// </summary>
		private int GetMaxPriorityValue()
		{
			int maxPriority = -1;
			for (int i = 0; i < _parameterList.Count; i++)
			{
				if (_parameterList[i].PriorityLevel > maxPriority)
				{
					maxPriority = _parameterList[i].PriorityLevel;
				}
			}

			return maxPriority;
		}

		/// <summary>
		/// Every entry with this base ID gets the highest priority, and every other entry drops by
		/// one. For example, A=1, B=2, C=3 after using A become B=1, C=2, A=3, so B is the next
		/// candidate.
		/// </summary>
		private void UpdateOldestPriorityToNewest(string oldestParameterID)
		{
			int maxPriority = GetMaxPriorityValue();
			for (int i = 0; i < _parameterList.Count; i++)
			{
				if (GetParameterID(_parameterList[i].ParameterName) == oldestParameterID)
				{
					_parameterList[i].PriorityLevel = maxPriority;  //move to end of parameter list
				}
				else
				{
					_parameterList[i].PriorityLevel--;  //shift left
				}
			}
		}

		//used when old object references (that have been freed) need to be reassigned to new ones
		public void ReassignParameter(string parameterName, InputParameter inputParam, bool create)
		{
			bool foundParameter = false;
			for (int i = 0; i < _parameterList.Count; i++)
			{
				ParameterStructure p = _parameterList[i];
				if (GetParameterID(p.ParameterName) == GetParameterID(parameterName))
				{
					p.SetAssignedInputParameter(inputParam);

					//the hash map is a global list of objects that exist within the ParameterStructure objects,
					//but this is a simpler list of InputParameter objects shared amongst into all parameters
					_hashMap[GetParameterID(parameterName)] = inputParam;
					foundParameter = true;
				}
			}

			if (foundParameter == false && create)
			{
				ParameterStructure p = new ParameterStructure();
				p.ParameterName = parameterName;
				p.PriorityLevel = _parameterList.Count+1;
				p.SetAssignedInputParameter(inputParam);
				_parameterList.Add(p);
				_hashMap[GetParameterID(parameterName)] = inputParam;
			}
		}

		/// <summary>
		/// Works like the overload above, but also moves each matching parameter to priorityLevel
		/// through SetPriorityLevel, which shifts the priorities of the others.
		/// </summary>
		public void ReassignParameter(string parameterName, InputParameter inputParam, int priorityLevel, bool create)
		{
			bool foundParameter = false;
			for (int i = 0; i < _parameterList.Count; i++)
			{
				ParameterStructure p = _parameterList[i];
				if (GetParameterID(p.ParameterName) == GetParameterID(parameterName))
				{
					p.SetAssignedInputParameter(inputParam);

					//the hash map is a global list of objects that exist within the ParameterStructure objects,
					//but this is a simpler list of InputParameter objects shared amongst into all parameters
					_hashMap[GetParameterID(parameterName)] = inputParam;

					SetPriorityLevel(GetParameterID(parameterName), priorityLevel);

					foundParameter = true;
				}
			}

			if (foundParameter == false && create)
			{
				ParameterStructure p = new ParameterStructure();
				p.ParameterName = parameterName;
				p.PriorityLevel = _parameterList.Count+1;
				p.SetAssignedInputParameter(inputParam);
				_parameterList.Add(p);
				_hashMap[GetParameterID(parameterName)] = inputParam;
				SetPriorityLevel(GetParameterID(parameterName), priorityLevel);  //move the parameter into the needed position
			}
		}

		/// <summary>
		/// Moves the first entry with this base ID to priorityLevel and shifts the entries between
		/// the two positions by one. Moving 4 to 2 turns old 2 and 3 into 3 and 4. Moving 1 to 3
		/// turns old 2 and 3 into 1 and 2.
		/// </summary>
		public void SetPriorityLevel(string parameterName, int priorityLevel)
		{
			for (int i = 0; i < _parameterList.Count; i++)
			{
				ParameterStructure p = _parameterList[i];
				if (GetParameterID(p.ParameterName) == GetParameterID(parameterName))
				{
					int start = p.PriorityLevel;
					int end = priorityLevel;

					int index;
					if (end < start)
					{
						int temp = start;
						start = end;
						end = temp;
						index = 1;
					}
					else
					{
						index = -1;
					}

					for (int j = 0; j < _parameterList.Count; j++)
					{
						if (_parameterList[j].PriorityLevel >= start && _parameterList[j].PriorityLevel <= end)
						{
							if (i != j)
							{
								_parameterList[j].PriorityLevel = _parameterList[j].PriorityLevel + index;
							}
						}
					}

					_parameterList[i].PriorityLevel = priorityLevel;

					return;
				}
			}
		}

		public void RemoveParameter(string parameterName)
		{
			ParameterStructure removedP = null;
			int priorityInEffect = -1;

			for (int i=0; i<_parameterList.Count; i++)
			{
				ParameterStructure p = _parameterList[i];
				// Only entries that hold an assigned object are changed. Each one is cleared and
				// set to priority 1 so that it becomes the first candidate for the next drop.
				if (GetParameterID(p.ParameterName) == GetParameterID(parameterName) &&
					p.GetAssociatedInputParameter() != null &&
					p.GetAssociatedInputParameter().objectReference != null)
				{
					removedP = p;
					priorityInEffect = removedP.PriorityLevel;  //recorded the assigned priority
					p.ClearAssignedInputParameter();

					removedP.PriorityLevel = 1;  //set to the oldest possible
				}
			}

			if (removedP != null)
			{
				for (int i = 0; i < _parameterList.Count; i++)
				{
					ParameterStructure p = _parameterList[i];
					if (GetParameterID(p.ParameterName) != GetParameterID(parameterName))
					{
						// Entries that were older than or equal to the removed one move up by one
						// to make room. With A=1, B=2, C=3 and C removed, the result is C=1, A=2,
						// B=3.
						if (p.PriorityLevel <= priorityInEffect)
						{
							p.PriorityLevel++;  //move elements forward
						}
					}
				}
			}

			// The hash entry is removed even when no list entry matched.
			_hashMap.Remove(GetParameterID(parameterName));
		}

		public bool AddParameterToTallyMapOutput(TargetReferenceObject targetObject, string objectType)
		{
			return AddParameter(targetObject, objectType, true);
		}

		public bool AddParameter(TargetReferenceObject targetObject, string objectType)
		{
			return AddParameter(targetObject, objectType, false);
		}

		/// <summary>
		/// Each pass takes the eligible parameter with the lowest priority. A %-command parameter
		/// only rotates to the newest priority before the next pass. Any other parameter receives
		/// the object, which every entry sharing its base ID also gets. After the loop, the XML is
		/// rebuilt and the description rendered again to refresh the flags.
		/// </summary>
		public bool AddParameter(TargetReferenceObject targetObject, string objectType, bool expressionIsTallyMapOutputType)
		{
			int oldestIndex;
			string parameterID;
			bool assigned = false;

			try
			{
				if (_parameterList.Count == 0)
				{
					MessageBox.Show("There are no parameters available to accept the drag-and-drop object (" + targetObject.target + ").",
					"Assign Drag-Drop Object Error",
					MessageBoxButtons.OK,
					MessageBoxIcon.Error);
					return false;
				}
				
				//go through all n parameters but we're guaranteed an assigned item in n-1 iterations
				for (int i = 0; (i < _parameterList.Count) && (assigned == false); i++)
				{
					oldestIndex = GetOldestModifiedParameter(targetObject, expressionIsTallyMapOutputType);

					if (oldestIndex >= 0)
					{
						parameterID = GetParameterID(_parameterList[oldestIndex].ParameterName);
						if (parameterID.StartsWith("%"))
						{
							//unthinkable for drag-drop objects to be a part of presets
							UpdateOldestPriorityToNewest(parameterID);
						}
						else
						{
							//check the hash table first
							if (_hashMap[parameterID] == null)
							{
								// A base ID seen for the first time gets a new InputParameter
								// whose type is the objectType argument.
								InputParameter inputParam = new InputParameter();
								inputParam.objectReference = targetObject.reference;
								inputParam.objectDestination = targetObject.target;
								inputParam.objectType = objectType;
								_hashMap[parameterID] = inputParam;

								//assigning by hash
								_parameterList[oldestIndex].SetAssignedInputParameter(inputParam);

								//assigning manually
								for (int i2 = 0; i2 < _parameterList.Count; i2++)
								{
									//_parameterList[oldestIndex] is already assigned, so don't waste time repeating the same with .ContainsKey function
									if ((oldestIndex != i2) && (GetParameterID(_parameterList[i2].ParameterName) == parameterID))
									{
										_parameterList[i2].SetAssignedInputParameter(inputParam);
									}
								}
							}
							else
							{
								//assigning by hash
								parameterID = GetParameterID(_parameterList[oldestIndex].ParameterName);
								// An existing InputParameter is changed in place, and its type is
								// taken from the drag-drop type rather than the objectType
								// argument. Every holder of this instance, including clones, sees
								// the change.
								InputParameter inputParam = ((InputParameter)_hashMap[parameterID]);
								inputParam.objectReference = targetObject.reference;
								inputParam.objectDestination = targetObject.target;
								inputParam.objectType = NodeName.ConvertFromDragDropType(targetObject.type);
								_parameterList[oldestIndex].SetAssignedInputParameter(inputParam);

								//assigning manually
								for (int i2 = 0; i2 < _parameterList.Count; i2++)
								{
									//_parameterList[oldestIndex] is already assigned, so don't waste time repeating the same with .ContainsKey function
									if ((oldestIndex != i2) && (GetParameterID(_parameterList[i2].ParameterName) == parameterID))
									{
										_parameterList[i2].SetAssignedInputParameter(inputParam);
									}
								}
							}
							assigned = true;
							UpdateOldestPriorityToNewest(parameterID);
						}
					}
				}

				if (assigned == false)
				{
					// The description is rendered again even though nothing was assigned, so the
					// flags stay current.
					GetDescription();
					MessageBox.Show("No parameters were able to accept the drag-and-drop object (" + targetObject.target + ").  Object did not match any of the expected validation types.",
									"Assign Drag-Drop Object Error",
									MessageBoxButtons.OK,
									MessageBoxIcon.Error);
				}
				else
				{
					UpdateInternalXML();
					GetDescription();
					return true;
				}
			}
			catch (Exception ex)
			{
				Trace.WriteException(ex, false);
			}

			return false;
		}

		/// <summary>
		/// Returns the index of the eligible parameter with the lowest priority, or -1 if none is
		/// eligible. On equal priorities the earlier index wins because the test is strictly
		/// less-than.
		/// </summary>
		private int GetOldestModifiedParameter(TargetReferenceObject parameter, bool expressionIsTallyMapOutputType)
		{
			ParameterStructure p;
			int returnIndex = -1;
			int oldestValue = int.MaxValue;
			object objRef = parameter.reference;

			for (int i = 0; i < _parameterList.Count; i++)
			{
				p = _parameterList[i];
				// This writes the upper-cased code back to the parameter, so later checks and XML
				// rebuilds see it in upper case.
				p.ValidationCode = p.ValidationCode.ToUpper();

				// In a tally map output expression, a parameter with no validation code accepts
				// only a TallyMapInputParameterObject. Otherwise an empty code accepts anything,
				// and each code accepts the listed object types. For an IOSpec, the drag-drop type
				// decides among IP, S and OP.
				if ((expressionIsTallyMapOutputType == false || !string.IsNullOrEmpty(p.ValidationCode) || objRef is TallyMapInputParameterObject) &&
					(string.IsNullOrEmpty(p.ValidationCode) ||		//no validation check, will eventually snake down to the last parameter, even just adding GPI/PORT/SRC/DES data in the same line
					((objRef is Source || objRef is InputDefinition) && (p.ValidationCode == "S" || p.ValidationCode == "IP")) ||
					(objRef is Destination && (p.ValidationCode == "D" || p.ValidationCode == "OP")) ||
					(objRef is GPIGroupSpec && p.ValidationCode == "GPI") ||
					(objRef is PortDevice && p.ValidationCode == "P") ||
					(objRef is TallyArea && p.ValidationCode == "TA") ||
					(objRef is TallyTypeSpec && p.ValidationCode == "TT") ||
					(objRef is ControlExpression && p.ValidationCode == "E") ||
					(objRef is TallyMapInputParameterObject && p.ValidationCode == "TMI") ||
					(objRef is IOSpec && ((parameter.type == DragDropObjectType.RESOURCE_IN_IOSPEC && p.ValidationCode == "IP") ||
							(parameter.type == DragDropObjectType.SIGNAL && p.ValidationCode == "S") ||
							(parameter.type == DragDropObjectType.RESOURCE_OUT_IOSPEC && p.ValidationCode == "OP"))))
					)
				{
					if (p.PriorityLevel < oldestValue)
					{
						oldestValue = p.PriorityLevel;
						returnIndex = i;
					}
				}
			}

			return returnIndex;
		}

		/// <summary>
		/// Rebuilds the internal XML to match the order of the tokens 
		/// called when parameters are moved forward through the priority order or removed from the list
		/// </summary>
		public void UpdateInternalXML()
		{
			// Copies the XML into a new builder. Text elements are copied as they are, each link
			// is written again from the next _parameterList entry in list order, and other
			// elements (the root) are written as start and end tags.
			StringBuilder temp = new StringBuilder();
			int linkIndex = 0;

			if (String.IsNullOrEmpty(XMLExpression))
			{
				return;
			}

			try
			{
				XmlTextReader reader = new XmlTextReader(new StringReader(XMLExpression));
				XmlTextWriter writer = new XmlTextWriter(new StringWriter(temp));

				reader.WhitespaceHandling = WhitespaceHandling.None;
				reader.MoveToContent();

				while (!reader.EOF)
				{
					if (reader.NodeType == XmlNodeType.Element)
					{
						switch (reader.Name)
						{
							case "text":
								// WriteNode copies the whole text element and moves the reader
								// past it.
								writer.WriteNode(reader, false);
								break;

							case "link":
								XMLAddLink(writer, _parameterList[linkIndex]);
								linkIndex++;

								// Skip moves the reader past the old link and all its children,
								// whose values are replaced.
								reader.Skip();
								break;

							default:
								writer.WriteStartElement(reader.Name);
								reader.Read();
								break;
						}
					}
					else if (reader.NodeType == XmlNodeType.EndElement)
					{
						writer.WriteEndElement();
						reader.Read();
					}
				}

				reader.Close();
				writer.Close();
			}
			catch (Exception ex)
			{
				Trace.WriteException(ex, false);
			}

			// Replaces the builder that GetDescription reads, so the next rendering uses the
			// rewritten links.
			_xmlExpression = temp;			
		}
		
		//used by preset wizard to inject global input entries into all expressions; the list of
		//input parameters is currently always empty, so this feature is disabled.
		public void ApplyInputParameters()
		{
			List<InputParameter> inputParameters = new List<InputParameter>();

			// Each entry would be wrapped in a DragDropObject and its last reference passed to
			// AddParameter, the same path a user drop takes.
			foreach (InputParameter input in inputParameters)
			{
				DragDropObject target = new DragDropObject();
				target.AddObjectReference(input.objectReference, input.objectDestination, NodeName.ConvertToDragDropType(input.objectType));
				AddParameter(target.Reference[target.ObjectCount-1], input.objectType);
			}
		}
		
		/// <summary>
		/// This lock is static, so one lock guards GetDescription across all instances, not one per
		/// expression.
		/// </summary>
		private static object readLock = new object();
	}
}
