/*
 * Holds one contact as a plain record of string properties, from a serial number and full name to
 * job, phone, fax and address fields. Every property starts null, and nothing here checks or
 * formats the values.
 */
namespace AppleMail
{
public class ContactsClass
{
    public ContactsClass()
    {
        }
        public string SNo { get; set; }
        public string FullName { get; set; }
        public string Company { get; set; }
        public string Email { get; set; }
        public string JobTitle { get; set; }
        public string WebPageAddress { get; set; }
        public string BusinessAddress { get; set; }
        public string BusinessPhoneNo { get; set; }
        public string HomePhoneNo { get; set; }
        public string BusinessFaxNo { get; set; }
        public string MobilePhoneNo { get; set; }
        public string HomeAddress { get; set; }
}
}
