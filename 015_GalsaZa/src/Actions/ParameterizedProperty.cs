namespace Actions
{
    using System.Collections.Generic;
	using System.Linq;
	using GalsaZa.Collab;
	using GalsaZa.Collab.Calendar;
	
	/// <summary>
	/// Base class for all properties that may have parameters.
	/// </summary>
	internal class ParameterizedProperty : BaseProperty, IAltRepParam, IUserTypeParam, ICommonNameParam, IDelegateesParam, IDelegatorsParam, IDirectoryEntryReferenceParam, IFormatTypeParam, IFreeBusyParam, IMemberParam, IParticipationStatusParam, IParticipationRoleParam, IRsvpParam, ISentByParam, ITimeZoneIdParam, ILanguage, IProperty
	{
		protected ParameterizedProperty()
		{
		}

		protected ParameterizedProperty(IRawProperty prop) : base(prop)
		{
		}

        /// <summary>
        /// Gets or sets the language property.
        /// </summary>
        public string Language
        {
            get
            {
                return this.Raw.Parameters["LANGUAGE"].FirstOrDefault();
            }
            set
            {
                this.Raw.Parameters["LANGUAGE"] = new string[] { value };
            }
        }

		/// <summary>
        /// Gets or sets for what relative property this component is related.
		/// </summary>
		public RelatedType Related
		{
			get
			{
				string relTo = this.Raw.Parameters["RELATED"].FirstOrDefault();
				return relTo == null ? RelatedType.Start : new RelatedType(relTo, -1);
			}
			set
			{
				if ( value == null || string.Equals(value.Name, "START", System.StringComparison.InvariantCultureIgnoreCase))
				{
					this.Raw.Parameters.Remove("RELATED");
				}
				else
				{
					this.Raw.Parameters["RELATED"] = new string[] { value.Name };
				}
			}
		}

		/// <summary>
        /// Gets or sets the alternate representation of this property.
		/// </summary>
		public string AltRep
		{
			get
			{
				return this.Raw.Parameters["ALTREP"].FirstOrDefault();
			}
			set
			{
				this.Raw.Parameters["ALTREP"] = new string[] { value };
			}
		}

		#region IUserTypeParam Members

		/// <summary>
		/// cutype (Calendar User Type) - Identify the type of calendar user specified by the property.
		/// </summary>
		public CalendarUserType UserType
		{
			get
			{
				string type = this.Raw.Parameters["CUTYPE"].FirstOrDefault();
				return type == null ? null : new CalendarUserType(type, 0);
			}
			set
			{    
				this.Raw.Parameters["CUTYPE"] = new string[] { value != null ? value.Name : null};
			}
		}
		#endregion

		#region CommonName Members
		/// <summary>
		/// cn - Specify the common name to be associated with the calendar user specified by the property.
		/// </summary>
		public string CommonName
		{
			get
			{
				return this.Raw.Parameters["CN"].FirstOrDefault();
			}
			set
			{
				this.Raw.Parameters["CN"] = new string[] { value };
			}
		}
		#endregion

		#region IDelegateesParam Members

		/// <summary>
		/// Gets or sets the list of users that this user delegated to.
		/// </summary>
		public string[] Delegatees
		{
			get
			{
				return this.Raw.Parameters["DELEGATED-TO"].ToArray();                
			}
			set
			{
				this.Raw.Parameters["DELEGATED-TO"] = value;
			}
		}
		#endregion
		#region IDelegatorsParam Members

		/// <summary>
		/// Gets or sets the list of users that delegated to this one.
		/// </summary>
		public string[] Delegators
		{
			get
			{                
				return this.Raw.Parameters["DELEGATED-FROM"].ToArray();
			}
			set
			{
				this.Raw.Parameters["DELEGATED-FROM"] = value;
			}
		}
		#endregion
		#region IDirectoryEntryReferenceParam Members

		/// <summary>
        /// Gets or sets a more resources information associated with the calendar user specified by the property.
		/// </summary>
		public string DirectoryEntry
		{
			get
			{
				return this.Raw.Parameters["DIR"].FirstOrDefault();
			}
			set
			{
				this.Raw.Parameters["DIR"] = new string[] { value };
			}
		}
		#endregion
		#region IFormatTypeParam Members

		/// <summary>
		/// Gets or sets the content type of the alternate text representation for the property value.
		/// </summary>
		public string FormatType
		{
			get
			{
				return this.Raw.Parameters["FMTTYPE"].FirstOrDefault();
			}
			set
			{
				this.Raw.Parameters["FMTTYPE"] = new string[] { value };
			}
		}
		#endregion
		#region IFreeBusyParam Members

		/// <summary>
		/// Gets or sets the free/busy time type.
		/// </summary>
		public FreeBusyType FreeBusy
		{
			get
			{
				string type = this.Raw.Parameters["FBTYPE"].FirstOrDefault();
				return type == null ? null : new FreeBusyType(type, -1);
			}
			set
			{
				this.Raw.Parameters["FBTYPE"] = new string[] { value != null ? value.Name : null};
			}
		}
		#endregion
		#region IMemberParam Members

		/// <summary>
        /// Gets or sets the list of groups or list membership for the calendar user specified by the property.
		/// </summary>
		public string[] Members
		{
			get
			{
				return this.Raw.Parameters["MEMBER"].ToArray();
			}
			set
			{
			    var list = value != null ? value.ToList() : new List<string> ();
				this.Raw.Parameters["MEMBER"] = list;
			}
		}
		#endregion
		#region IParticipationStatusParam Members

		/// <summary>
		/// Gets or sets the participation status for the calendar user specified by the property.
		/// </summary>
		public ParticipationStatusType ParticipationStatus
		{
			get
			{
				string type = this.Raw.Parameters["PARTSTAT"].FirstOrDefault();
				return type == null ? null : new ParticipationStatusType(type, -1);
			}
			set
			{
				this.Raw.Parameters["PARTSTAT"] = new string[] { value != null ? value.Name : null};
			}
		}
		#endregion

		#region Range

		/// <summary>
        /// Gets or sets whether the property applies to this and all future instances.
		/// </summary>
		public bool ThisAndFuture
		{
			get
			{
				string value = this.Raw.Parameters["RANGE"].FirstOrDefault();
				return value != null && value == "THISANDFUTURE";
			}
			set
			{
				if (value)
				{
					this.Raw.Parameters["RANGE"] = new string[] { "THISANDFUTURE" };
				}
				else
				{
					this.Raw.Parameters.Remove("RANGE");
				}
			}
		}
		#endregion
		#region RelationshipType

		/// <summary>
		/// Gets or sets the type of hierarchical relationship associated with the calendar component specified by the property.
		/// </summary>
		public RelationshipType Relationship
		{
			get
			{
				string type = this.Raw.Parameters["RELTYPE"].FirstOrDefault();
				return type == null ? null : new RelationshipType(type, -1);
			}
			set
			{
				this.Raw.Parameters["RELTYPE"] = new string[] { value != null ? value.Name : null};
			}
		}
		#endregion
		#region IParticipationRoleParam Members

		/// <summary>
		/// Gets or sets the role for the calendar user specified by the property in the context of the calendar component.
		/// </summary>
		public ParticipationRoleType ParticipationRole
		{
			get
			{
				string type = this.Raw.Parameters["ROLE"].FirstOrDefault();
				return type == null ? null : new ParticipationRoleType(type, -1);
			}
			set
			{
				this.Raw.Parameters["ROLE"] = new string[] { value != null ? value.Name : null};
			}
		}
		#endregion
		#region IRsvpParam Members

		/// <summary>
		/// Gets or sets the value that identifies whether there is an expectation of a favor of a reply from the calendar user specified by the property value.
		/// </summary>
		public RsvpType Rsvp
		{
			get
			{
				string type = this.Raw.Parameters["RSVP"].FirstOrDefault();
				return type == null ? null : new RsvpType(type, -1);
			}
			set
			{
				this.Raw.Parameters["RSVP"] = new string[] { value != null ? value.Name : null};
			}
		}
		#endregion
		#region ISentByParam Members

		/// <summary>
        /// Gets or sets the property value that specifies the calendar user that is acting on behalf of the calendar user specified by the property.
		/// </summary>
		public string SentBy
		{
			get
			{
				return this.Raw.Parameters["SENT-BY"].FirstOrDefault();
			}
			set
			{
				this.Raw.Parameters["SENT-BY"] = new string[] { value };
			}
		}
		#endregion
		#region ITimeZoneIdParam Members

		/// <summary>
		/// Gets or sets the value identifier for the time zone definition for a calendar component's property value.
		/// </summary>
		public string TimeZoneId
		{
			get
			{
				return this.Raw.Parameters["TZID"].FirstOrDefault();
			}
			set
			{
				this.Raw.Parameters["TZID"] = new string[] { value };
			}
		}
		#endregion
	}
}
