/*
 * Defines the client-side Customer entity that RIA Services change tracking, validation and
 * serialization work on, with one string field per data member and a lazily built collection of
 * its Order entities. Each data-member setter skips equal values, then raises the changing
 * notification, validates the new value against the property's attributes, stores it and raises
 * the changed notification, in that order. CustomerID is the key and skips the changing and
 * changed notifications, raising only a plain property change. Orders is tied to Order.Customer
 * through attach and detach callbacks, and an order belongs to it when its CustomerID matches.
 */
namespace SilverlightApplication1.Web
{
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using System.ServiceModel.DomainServices.Client;
    using System.ServiceModel.DomainServices.Client.ApplicationServices;
    using System.Xml.Serialization;


    /// <summary>
    /// 'Customer' entity class.
    /// </summary>
    [DataContract(Namespace="http://schemas.datacontract.org/2004/07/SilverlightApplication1.Web")]
    public sealed class Customer : Entity
    {
        /// <summary>
        /// Backing fields for the data members; the properties below read and write them, and
        /// GetIdentity reads _customerID directly.
        /// </summary>
        private string _address;
        private string _city;
        private string _companyName;
        private string _contactName;
        private string _contactTitle;
        private string _country;
        private string _customerID;
        private string _fax;
        /// <summary>
        /// Stays null until Orders is first read; the getter then creates the collection once and
        /// reuses it.
        /// </summary>
        private EntityCollection<Order> _orders;
        private string _phone;
        private string _postalCode;
        private string _region;

        /// <summary>
        /// Initializes a new instance of the <see cref="Customer"/> class.
        /// </summary>
        public Customer()
        {
        }

        /// <summary>
        /// Gets or sets the 'Address' value.
        /// </summary>
        [DataMember()]
        [StringLength(60)]
        public string Address
        {
            get
            {
                return this._address;
            }
            set
            {
                // Strings compare by value, so assigning the same text, or null over null, returns
                // without validating or raising any notification.
                if ((this._address != value))
                {
                    // Raised before the field changes, so change tracking sees the value that is
                    // about to be replaced.
                    this.RaiseDataMemberChanging("Address");
                    // Validates the incoming value, not the stored one, against StringLength(60),
                    // so a 61-character address fails the length rule here.
                    this.ValidateProperty("Address", value);
                    this._address = value;
                    this.RaiseDataMemberChanged("Address");
                }
            }
        }

        /// <summary>
        /// Gets or sets the 'City' value.
        /// </summary>
        [DataMember()]
        [StringLength(15)]
        public string City
        {
            get
            {
                return this._city;
            }
            set
            {
                if ((this._city != value))
                {
                    this.RaiseDataMemberChanging("City");
                    // Same sequence as Address, with a limit of 15: a 13-character city passes, a
                    // 16-character one fails.
                    this.ValidateProperty("City", value);
                    this._city = value;
                    this.RaiseDataMemberChanged("City");
                }
            }
        }

        /// <summary>
        /// Gets or sets the 'CompanyName' value.
        /// </summary>
        [DataMember()]
        [Required()]
        [StringLength(40)]
        public string CompanyName
        {
            get
            {
                return this._companyName;
            }
            set
            {
                if ((this._companyName != value))
                {
                    this.RaiseDataMemberChanging("CompanyName");
                    // Besides the 40-character limit, Required rejects null and, under its default
                    // rule, an empty string.
                    this.ValidateProperty("CompanyName", value);
                    this._companyName = value;
                    this.RaiseDataMemberChanged("CompanyName");
                }
            }
        }

        /// <summary>
        /// Gets or sets the 'ContactName' value.
        /// </summary>
        [DataMember()]
        [StringLength(30)]
        public string ContactName
        {
            get
            {
                return this._contactName;
            }
            set
            {
                if ((this._contactName != value))
                {
                    this.RaiseDataMemberChanging("ContactName");
                    // ContactName and ContactTitle share the 30-character limit and have no
                    // Required rule, so null is accepted.
                    this.ValidateProperty("ContactName", value);
                    this._contactName = value;
                    this.RaiseDataMemberChanged("ContactName");
                }
            }
        }

        /// <summary>
        /// Gets or sets the 'ContactTitle' value.
        /// </summary>
        [DataMember()]
        [StringLength(30)]
        public string ContactTitle
        {
            get
            {
                return this._contactTitle;
            }
            set
            {
                if ((this._contactTitle != value))
                {
                    this.RaiseDataMemberChanging("ContactTitle");
                    this.ValidateProperty("ContactTitle", value);
                    this._contactTitle = value;
                    this.RaiseDataMemberChanged("ContactTitle");
                }
            }
        }

        /// <summary>
        /// Gets or sets the 'Country' value.
        /// </summary>
        [DataMember()]
        [StringLength(15)]
        public string Country
        {
            get
            {
                return this._country;
            }
            set
            {
                if ((this._country != value))
                {
                    this.RaiseDataMemberChanging("Country");
                    this.ValidateProperty("Country", value);
                    this._country = value;
                    this.RaiseDataMemberChanged("Country");
                }
            }
        }

        /// <summary>
        /// Gets or sets the 'CustomerID' value.
        /// </summary>
        [DataMember()]
        [Editable(false, AllowInitialValue=true)]
        [Key()]
        [Required()]
        [RoundtripOriginal()]
        [StringLength(5)]
        public string CustomerID
        {
            get
            {
                return this._customerID;
            }
            set
            {
                // Unlike the other setters, no changing or changed data-member notification is
                // raised for the key, only a property change.
                if ((this._customerID != value))
                {
                    // Required and StringLength(5) apply here, so null, an empty string or a
                    // six-character ID fails validation.
                    this.ValidateProperty("CustomerID", value);
                    this._customerID = value;
                    this.RaisePropertyChanged("CustomerID");
                }
            }
        }

        /// <summary>
        /// Gets or sets the 'Fax' value.
        /// </summary>
        [DataMember()]
        [StringLength(24)]
        public string Fax
        {
            get
            {
                return this._fax;
            }
            set
            {
                if ((this._fax != value))
                {
                    this.RaiseDataMemberChanging("Fax");
                    this.ValidateProperty("Fax", value);
                    this._fax = value;
                    this.RaiseDataMemberChanged("Fax");
                }
            }
        }

        /// <summary>
        /// Gets the 'Orders' child association.
        /// </summary>
        [Association("Customer_Order", "CustomerID", "CustomerID")]
        [XmlIgnore()]
        public EntityCollection<Order> Orders
        {
            get
            {
                if ((this._orders == null))
                {
                    // The collection is given this entity as owner plus the filter, attach and
                    // detach callbacks below, so it considers only orders whose CustomerID
                    // matches, and adding or removing one updates that order's Customer reference.
                    this._orders = new EntityCollection<Order>(this, "Orders", this.FilterOrders, this.AttachOrders, this.DetachOrders);
                }
                return this._orders;
            }
        }
        private void AttachOrders(Order entity)
        {
            // When Order's Customer setter started the add, that setter has already pointed its
            // reference at this customer, so this assignment finds an equal value and does
            // nothing.
            entity.Customer = this;
        }
        private void DetachOrders(Order entity)
        {
            // When Order's Customer setter started the removal, it has already cleared its
            // reference, so assigning null here finds null and stops.
            entity.Customer = null;
        }
        private bool FilterOrders(Order entity)
        {
            // String comparison by value; a Customer whose CustomerID is null matches every order
            // whose CustomerID is also null.
            return (entity.CustomerID == this.CustomerID);
        }

        /// <summary>
        /// Gets or sets the 'Phone' value.
        /// </summary>
        [DataMember()]
        [StringLength(24)]
        public string Phone
        {
            get
            {
                return this._phone;
            }
            set
            {
                if ((this._phone != value))
                {
                    this.RaiseDataMemberChanging("Phone");
                    // Phone and Fax share the 24-character limit.
                    this.ValidateProperty("Phone", value);
                    this._phone = value;
                    this.RaiseDataMemberChanged("Phone");
                }
            }
        }

        /// <summary>
        /// Gets or sets the 'PostalCode' value.
        /// </summary>
        [DataMember()]
        [StringLength(10)]
        public string PostalCode
        {
            get
            {
                return this._postalCode;
            }
            set
            {
                if ((this._postalCode != value))
                {
                    this.RaiseDataMemberChanging("PostalCode");
                    // Limit of 10 characters, so an 11-character postal code fails validation.
                    this.ValidateProperty("PostalCode", value);
                    this._postalCode = value;
                    this.RaiseDataMemberChanged("PostalCode");
                }
            }
        }

        /// <summary>
        /// Gets or sets the 'Region' value.
        /// </summary>
        [DataMember()]
        [StringLength(15)]
        public string Region
        {
            get
            {
                return this._region;
            }
            set
            {
                if ((this._region != value))
                {
                    this.RaiseDataMemberChanging("Region");
                    // Limit of 15 characters, the same as City and Country.
                    this.ValidateProperty("Region", value);
                    this._region = value;
                    this.RaiseDataMemberChanged("Region");
                }
            }
        }

        /// <summary>
        /// Computes the primary key value.
        /// </summary>
        /// <returns>The primary key value.</returns>
        public override object GetIdentity()
        {
            // Returns the raw key, so a Customer whose ID was never set has a null identity, and
            // two customers with ID "ABCDE" report equal identities.
            return _customerID;
        }
    }
}
