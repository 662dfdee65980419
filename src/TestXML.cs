/*
 * Declares two classes marked with custom Author and IsTested attributes; Account keeps added
 * orders in an untyped ArrayList.
 */
using System;
using System.Collections;
using System.Xml.Serialization;



[Author("Joe Programmer")]
class Account
{
	[IsTested("oi mundo", Count = 10)]
    public string oi;
    ArrayList orders= new ArrayList();

    public void AddOrder(Order orderToAdd)
    {
        orders.Add(orderToAdd);
    }
}


[Author("Jane Programmer", Version = 2)]
[IsTested]
class Order {}
