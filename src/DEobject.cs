/*
 * Base for every DE wrapper object, giving a default for each field an expression can ask for.
 * Both indexers return the object itself, and every other member returns null, meaning "not
 * available". Subclasses such as DEiospec, DEresource, DEsource, DEsrcdest, DEtallyarea,
 * DEtallytype and DEsubroutine override only the fields that make sense for them. Callers
 * therefore have to expect null from any field the concrete type does not supply.
 */
namespace TallyConsoleApplication
{
    public partial class DEobject
    {
        /// <summary>
        /// Returning this means an object with no list behaves as a list of one: obj[0] and obj[5]
        /// both give obj back. Overrides in DEiospec and DEresource return null out of range
        /// instead.
        /// </summary>
        public virtual DEobject this[int idx]
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Like the integer indexer, a name such as "long" on an object without named parts just
        /// yields the same object.
        /// </summary>
        public virtual DEobject this[string which] // needed for GE table object access like xxx.long
        {
            get
            {
                return this;
            }
        }


        /// <summary>
        /// A null result here means no spec. DEsource and DEsrcdest override this to return an
        /// empty DEiospec instead.
        /// </summary>
        public virtual DEiospec GetIOSpec()
        {
            return null;
        }
        public virtual DEiospec GetIOSpec(int idx)
        {
            return null;
        }
        /// <summary>
        /// Unlike GetIOName(), this returns the ioname text for one position rather than a DEioname
        /// object.
        /// </summary>
        public virtual string GetIOName(int idx)
        {
            return null;
        }

        /// <summary>
        /// Overridden by spec-bearing objects to build a DEioname over the same specs they hold.
        /// </summary>
        public virtual DEioname GetIOName() // converts an iospec to an ioname
        {
            return null;
        }

        /// <summary>
        /// Overridden by spec-bearing objects to build a DEresource that prints each spec's
        /// resource device.
        /// </summary>
        public virtual DEresource GetResource() // gets the resource from an iospec
        {
            return null;
        }

        // Standard object fields
        public virtual string Name
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// The string fields from here on return display text. DEiospec builds Resource, IOSpec and
        /// IOName from its spec list.
        /// </summary>
        public virtual string Resource
        {
            get
            {
                return null;
            }

        }

        public virtual string IOSpec
        {
            get
            {
                return null;
            }

        }

        public virtual string IOName
        {
            get
            {
                return null;
            }

        }
        // used for sources/destinations
        public virtual string Long
        {
            get
            {
                return null;
            }

        }

        /// <summary>
        /// DEsource and DEsrcdest derive StyleA and StyleB from Long, Short or IOName according to
        /// the item's configured style.
        /// </summary>
        public virtual string Short
        {
            get
            {
                return null;
            }

        }
        public virtual string StyleA
        {
            get
            {
                return null;
            }
        }
        public virtual string StyleB
        {
            get
            {
                return null;
            }
        }

        // used by level selects only
        public virtual string LongSelect { get { return null; } }
        /// <summary>
        /// This block of selection variants all default to null. Only level-select objects are
        /// meant to override them.
        /// </summary>
        public virtual string ShortSelect { get { return null; } }
        public virtual string StyleASelect { get { return null; } }
        public virtual string StyleASelect1 { get { return null; } }
        public virtual string StyleASelect2 { get { return null; } }
        public virtual string StyleASelect3 { get { return null; } }
        public virtual string StyleASelect4 { get { return null; } }
        public virtual string StyleBSelect { get { return null; } }
        public virtual string StyleBSelect1 { get { return null; } }
        public virtual string StyleBSelect2 { get { return null; } }
        public virtual string StyleBSelect3 { get { return null; } }
        public virtual string StyleBSelect4 { get { return null; } }
        public virtual string ShortSelect1 { get { return null; } }
        public virtual string ShortSelect2 { get { return null; } }
        public virtual string ShortSelect3 { get { return null; } }
        public virtual string ShortSelect4 { get { return null; } }
        public virtual string LongSelect1 { get { return null; } }
        public virtual string LongSelect2 { get { return null; } }
        public virtual string LongSelect3 { get { return null; } }
        public virtual string LongSelect4 { get { return null; } }

        // used for ExtGPI inputs only - to represent what state this input is in OR this global is in
        public virtual string ExtGpioStateNamesA { get { return null; } }
        /// <summary>
        /// Same null default as ExtGpioStateNamesA. An override has to supply the state text.
        /// </summary>
        public virtual string ExtGpioStateNamesB { get { return null; } }

        /// <summary>
        /// DEtallyarea returns its 1-based position in its area list as text.
        /// </summary>
        public virtual string Number     // used by buses and areas
        {
            get
            {
                return null;
            }
        }
        public virtual string PreservedGPIValue
        {
            get
            {
                return null;
            }
        }

        // used for global expressions
        public virtual string Description
        {
            get
            {
                return null;
            }
        } 
        /// <summary>
        /// Lifetime, Content1 and Content1a follow the same pattern. DEsubroutine, for example,
        /// overrides only Name and Content1.
        /// </summary>
        public virtual string Lifetime
        {
            get
            {
                return null;
            }
        }
        public virtual string Content1             // used for all global expression contents
        {
            get
            {
                return null;
            }
        }
        public virtual string Content1a
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// This is the text an object evaluates to when no field is named. DEiospec and DEsource
        /// give their iospec string, DEresource its resource list, and DEtallyarea its Number.
        /// </summary>
        public virtual string DefaultEvaluation
        {
            get
            {
                return null;
            }
        }
    }
}
