/*
 * Defines two client-side RIA Services entities that carry order line data and report every change
 * to the entity framework through the Entity base class. Order_Detail is identified by the pair
 * OrderID and ProductID. Its Order navigation property keeps the OrderID foreign key and the
 * parent order's Order_Details collection in step with the assigned order. OrdersAndOrderDetails
 * holds order and line columns side by side in one flat row, identified only by a Guid. Each data
 * member setter follows the same order: skip equal values, raise changing, validate, assign, then
 * raise changed.
 */
namespace SilverlightApplication1.Web {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using System.ServiceModel.DomainServices.Client;
    using System.Xml.Serialization;
    /// <summary>
    /// One order line. Its identity comes from OrderID together with ProductID, so a product can
    /// appear once per order.
    /// </summary>
    [DataContract(Namespace="http://schemas.datacontract.org/2004/07/SilverlightApplication1.Web")]
    public sealed class Order_Detail : Entity {
        
        private float _discount;
        
        /// <summary>
        /// Stays null until the Order getter first runs and creates it lazily.
        /// </summary>
        private EntityRef<Order> _order;
        
        private int _orderID;
        
        private int _productID;
        
        private short _quantity;
        
        private decimal _unitPrice;
        
        public Order_Detail() {
        }
        
        [DataMember()]
        public float Discount {
            get {
                return this._discount;
            }
            set {
                // Assigning the current value is a no-op, so no change events or validation occur.
                if ((this._discount != value)) {
                    // Raised before validation and assignment so change tracking sees the old
                    // value. Because the field is written only after ValidateProperty returns, a
                    // throwing validation leaves the old value in place.
                    this.RaiseDataMemberChanging("Discount");
                    this.ValidateProperty("Discount", value);
                    this._discount = value;
                    this.RaiseDataMemberChanged("Discount");
                }
            }
        }
        
        /// <summary>
        /// Declares OrderID as the foreign key matching Order.OrderID. XmlIgnore keeps the parent
        /// out of XML serialization.
        /// </summary>
        [Association("Order_Order_Detail", "OrderID", "OrderID", IsForeignKey=true)]
        [XmlIgnore()]
        public Order Order {
            get {
                // The reference is built on first use with FilterOrder, so it resolves to the
                // loaded Order whose OrderID equals this line's OrderID.
                if ((this._order == null)) {
                    this._order = new EntityRef<Order>(this, "Order", this.FilterOrder);
                }
                return this._order.Entity;
            }
            set {
                // Reading through the getter also ensures _order exists before the writes to
                // _order.Entity below.
                Order previous = this.Order;
                if ((previous != value)) {
                    this.ValidateProperty("Order", value);
                    // Detach from the old order on both sides: clear the reference, then remove
                    // this line from the old order's collection.
                    if ((previous != null)) {
                        this._order.Entity = null;
                        previous.Order_Details.Remove(this);
                    }
                    // Copy the key before setting the reference so FilterOrder stays consistent.
                    // For example, assigning an order with OrderID 10248 sets OrderID to 10248.
                    // Clearing the order resets OrderID to 0.
                    if ((value != null)) {
                        this.OrderID = value.OrderID;
                    }
                    else {
                        this.OrderID = default(int);
                    }
                    this._order.Entity = value;
                    if ((value != null)) {
                        // Attach this line to the new order's collection so the relationship is
                        // visible from the parent too.
                        value.Order_Details.Add(this);
                    }
                    // Only a property change is raised here because Order is not a data member;
                    // the change that is tracked and sent is the OrderID write above.
                    this.RaisePropertyChanged("Order");
                }
            }
        }
        
        /// <summary>
        /// First half of the composite key. RoundtripOriginal keeps its original value for sending
        /// back with updates.
        /// </summary>
        [RoundtripOriginal()]
        [DataMember()]
        [Key()]
        public int OrderID {
            get {
                return this._orderID;
            }
            set {
                if ((this._orderID != value)) {
                    this.RaiseDataMemberChanging("OrderID");
                    this.ValidateProperty("OrderID", value);
                    this._orderID = value;
                    this.RaiseDataMemberChanged("OrderID");
                }
            }
        }
        
        /// <summary>
        /// Second half of the composite key, also kept for round-tripping.
        /// </summary>
        [DataMember()]
        [Key()]
        [RoundtripOriginal()]
        public int ProductID {
            get {
                return this._productID;
            }
            set {
                if ((this._productID != value)) {
                    this.RaiseDataMemberChanging("ProductID");
                    this.ValidateProperty("ProductID", value);
                    this._productID = value;
                    this.RaiseDataMemberChanged("ProductID");
                }
            }
        }
        
        [DataMember()]
        public short Quantity {
            get {
                return this._quantity;
            }
            set {
                if ((this._quantity != value)) {
                    this.RaiseDataMemberChanging("Quantity");
                    this.ValidateProperty("Quantity", value);
                    this._quantity = value;
                    this.RaiseDataMemberChanged("Quantity");
                }
            }
        }
        
        [DataMember()]
        public decimal UnitPrice {
            get {
                return this._unitPrice;
            }
            set {
                if ((this._unitPrice != value)) {
                    this.RaiseDataMemberChanging("UnitPrice");
                    this.ValidateProperty("UnitPrice", value);
                    this._unitPrice = value;
                    this.RaiseDataMemberChanged("UnitPrice");
                }
            }
        }
        
        /// <summary>
        /// Selects the parent order by comparing keys, so it follows any later change to OrderID.
        /// </summary>
        private bool FilterOrder(Order entity) {
            return (entity.OrderID == this.OrderID);
        }
        
        /// <summary>
        /// The composite key means two lines with OrderID 5 and ProductID 11 count as the same
        /// entity, while OrderID 5 with ProductID 12 is a different one.
        /// </summary>
        public override object GetIdentity() {
            return EntityKey.Create(this.OrderID, this.ProductID);
        }
    }
    /// <summary>
    /// Flat row combining order fields with line fields. Identity depends only on ID, so several
    /// rows may share OrderID and ProductID.
    /// </summary>
    [DataContract(Namespace="http://schemas.datacontract.org/2004/07/SilverlightApplication1.Web")]
    public sealed class OrdersAndOrderDetails : Entity {
        
        private string _customerID;
        
        private float _discount;
        
        /// <summary>
        /// Nullable, so a row may carry no employee.
        /// </summary>
        private Nullable<int> _employeeID;
        
        private System.Guid _id;
        
        private Nullable<System.DateTime> _orderDate;
        
        private int _orderID;
        
        private int _productID;
        
        private short _quantity;

        private decimal _unitPrice;
        
        public OrdersAndOrderDetails() {
        }
        
        [DataMember()]
        public string CustomerID {
            get {
                return this._customerID;
            }
            set {
                // String != compares contents, so setting an equal string, or null over null,
                // raises nothing.
                if ((this._customerID != value)) {
                    this.RaiseDataMemberChanging("CustomerID");
                    this.ValidateProperty("CustomerID", value);
                    this._customerID = value;
                    this.RaiseDataMemberChanged("CustomerID");
                }
            }
        }
        
        [DataMember()]
        public float Discount {
            get {
                return this._discount;
            }
            set {
                if ((this._discount != value)) {
                    this.RaiseDataMemberChanging("Discount");
                    this.ValidateProperty("Discount", value);
                    this._discount = value;
                    this.RaiseDataMemberChanged("Discount");
                }
            }
        }
        
        [DataMember()]
        public Nullable<int> EmployeeID {
            get {
                return this._employeeID;
            }
            set {
                if ((this._employeeID != value)) {
                    this.RaiseDataMemberChanging("EmployeeID");
                    this.ValidateProperty("EmployeeID", value);
                    this._employeeID = value;
                    this.RaiseDataMemberChanged("EmployeeID");
                }
            }
        }
        
        /// <summary>
        /// The key is hidden from generated UI fields, read-only, and editable only when first set.
        /// Its original value is round-tripped.
        /// </summary>
        [DataMember()]
        [Display(AutoGenerateField=false)]
        [Editable(false, AllowInitialValue=true)]
        [Key()]
        [ReadOnly(true)]
        [RoundtripOriginal()]
        public System.Guid ID {
            get {
                return this._id;
            }
            set {
                // Unlike the other setters, this raises no data-member changing event, only a
                // property change after validation.
                if ((this._id != value)) {
                    this.ValidateProperty("ID", value);
                    this._id = value;
                    this.RaisePropertyChanged("ID");
                }
            }
        }
        
        [DataMember()]
        public Nullable<System.DateTime> OrderDate {
            get {
                return this._orderDate;
            }
            set {
                // Nullable comparison treats two nulls as equal, while null against a date counts
                // as a change.
                if ((this._orderDate != value)) {
                    this.RaiseDataMemberChanging("OrderDate");
                    this.ValidateProperty("OrderDate", value);
                    this._orderDate = value;
                    this.RaiseDataMemberChanged("OrderDate");
                }
            }
        }
        
        [DataMember()]
        public int OrderID {
            get {
                return this._orderID;
            }
            set {
                if ((this._orderID != value)) {
                    this.RaiseDataMemberChanging("OrderID");
                    this.ValidateProperty("OrderID", value);
                    this._orderID = value;
                    this.RaiseDataMemberChanged("OrderID");
                }
            }
        }
        
        [DataMember()]
        public int ProductID {
            get {
                return this._productID;
            }
            set {
                if ((this._productID != value)) {
                    this.RaiseDataMemberChanging("ProductID");
                    this.ValidateProperty("ProductID", value);
                    this._productID = value;
                    this.RaiseDataMemberChanged("ProductID");
                }
            }
        }
        
        [DataMember()]
        public short Quantity {
            get {
                return this._quantity;
            }
            set {
                if ((this._quantity != value)) {
                    this.RaiseDataMemberChanging("Quantity");
                    this.ValidateProperty("Quantity", value);
                    this._quantity = value;
                    this.RaiseDataMemberChanged("Quantity");
                }
            }
        }
        
        [DataMember()]
        public decimal UnitPrice {
            get {
                return this._unitPrice;
            }
            set {
                if ((this._unitPrice != value)) {
                    this.RaiseDataMemberChanging("UnitPrice");
                    this.ValidateProperty("UnitPrice", value);
                    this._unitPrice = value;
                    this.RaiseDataMemberChanged("UnitPrice");
                }
            }
        }
        
        /// <summary>
        /// The Guid alone decides identity, with no use of OrderID or ProductID.
        /// </summary>
        public override object GetIdentity() {
            return this.ID;
        }
    }
}
