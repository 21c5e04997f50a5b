/*
 * Builds OTA 2003/05 XML request messages as plain strings by concatenating verbatim string
 * literals, with no XML library involved. Every method copies the requestor login, company, hotel
 * and booking channel values from the static HotSpiderSettings fields at the moment it is called,
 * so whatever those fields hold then is what goes into the message. The three notification
 * builders read an XML fragment from a file and place it inside the matching wrapper element under
 * a shared POS header. The four query builders take no file and produce fixed request bodies. Each
 * call gets its own TimeStamp and always targets Production.
 */
using System;
using System.IO;

namespace Spider
{
	/// <summary>
	/// Holds only static string builders and keeps no state, so calls can be made in any order and
	/// each returns an independent message.
	/// </summary>
	class SpiderRQ
	{
		/// <summary>
		/// Returns an inventory count notification whose Inventories element holds the file's
		/// contents unchanged, for example a set of availability entries written elsewhere, tagged
		/// with the configured hotel code and name.
		/// </summary>
		public static string HotelInvCountNotifRQString(String path)
		{
			// The whole file is read into memory on each call, and a missing or unreadable path
			// throws before any XML is built. An empty file yields an empty Inventories element.
			String notifications = File.ReadAllText(path);
			String requestorID = HotSpiderSettings.requestorID;
			String messagePassword = HotSpiderSettings.messagePassword;
			String id_context = HotSpiderSettings.id_context;
			String companyName = HotSpiderSettings.companyName;
			String hotelCode = HotSpiderSettings.hotelCode;
			String hotelName = HotSpiderSettings.hotelName;
			String bookingChannel = HotSpiderSettings.bookingChannel;

			// Every value is concatenated as is, with no escaping. The settings must therefore
			// already be valid attribute text, since a double quote or an ampersand in a password
			// or hotel name would go into the message raw. The file fragment must likewise be
			// well-formed XML that belongs inside the wrapper.
			String rq =

			@"<OTA_HotelInvCountNotifRQ PrimaryLangID=""en"" TimeStamp=""" + HotelInterfaceTools.TimeStamp() + @"""
    Target=""Production"" Version=""1.000""
    xmlns=""http://www.opentravel.org/OTA/2003/05""
    xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" 
    xsi:schemaLocation=""http://www.opentravel.org/OTA/2003/05 OTA_HotelInvCountNotifRQ.xsd"">
    <POS>
        <Source>
            <RequestorID ID=""" + requestorID + @""" MessagePassword=""" + messagePassword + @""" ID_Context=""" + id_context + @""">
                <CompanyName>" + companyName + @"</CompanyName>
            </RequestorID>
            <BookingChannel Type=""" + bookingChannel + @""" />
        </Source>
    </POS>
    <Inventories HotelCode=""" + hotelCode + @""" HotelName=""" + hotelName + @""">
    " + notifications + @"</Inventories>
</OTA_HotelInvCountNotifRQ>";

			return rq;
		}

		/// <summary>
		/// Same pattern as the inventory notification, except that the file fragment is wrapped in
		/// a RatePlans element and sent as a rate plan notification.
		/// </summary>
		public static string HotelRatePlanNotifRQString(String path)
		{
			String notifications = File.ReadAllText(path);
			String requestorID = HotSpiderSettings.requestorID;
			String messagePassword = HotSpiderSettings.messagePassword;
			String id_context = HotSpiderSettings.id_context;
			String companyName = HotSpiderSettings.companyName;
			String hotelCode = HotSpiderSettings.hotelCode;
			String hotelName = HotSpiderSettings.hotelName;
			String bookingChannel = HotSpiderSettings.bookingChannel;

			String rq =

				@"<OTA_HotelRatePlanNotifRQ PrimaryLangID=""en"" TimeStamp=""" + HotelInterfaceTools.TimeStamp() + @"""
           Target=""Production"" Version=""1.000""
           xmlns=""http://www.opentravel.org/OTA/2003/05""
           xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" 
           xsi:schemaLocation=""http://www.opentravel.org/OTA/2003/05 OTA_HotelRatePlanNotifRQ.xsd"">
           <POS>
               <Source>
                   <RequestorID ID=""" + requestorID + @""" MessagePassword=""" + messagePassword + @""" ID_Context=""" + id_context + @""">
                       <CompanyName>" + companyName + @"</CompanyName>
                   </RequestorID>
                   <BookingChannel Type=""" + bookingChannel + @""" />
               </Source>
           </POS>
           <RatePlans HotelCode=""" + hotelCode + @""" HotelName=""" + hotelName + @""">
           " + notifications + @"</RatePlans>
       </OTA_HotelRatePlanNotifRQ>";

			return rq;
		}



		/// <summary>
		/// Wraps the file fragment in a RuleMessages element inside a booking rule notification,
		/// with the same POS header and hotel attributes as the other notification builders.
		/// </summary>
		public static string HotelBookingRuleNotifRQString(String path)
		{
			String notifications = File.ReadAllText(path);
			String requestorID = HotSpiderSettings.requestorID;
			String messagePassword = HotSpiderSettings.messagePassword;
			String id_context = HotSpiderSettings.id_context;
			String companyName = HotSpiderSettings.companyName;
			String hotelCode = HotSpiderSettings.hotelCode;
			String hotelName = HotSpiderSettings.hotelName;
			String bookingChannel = HotSpiderSettings.bookingChannel;

			// The header, from the opening tag through POS, is text repeated in every builder, so
			// any change to the login block has to be made in all seven templates.
			String rq =

				@"<OTA_HotelBookingRuleNotifRQ PrimaryLangID=""en"" TimeStamp=""" + HotelInterfaceTools.TimeStamp() + @"""
           Target=""Production"" Version=""1.000""
           xmlns=""http://www.opentravel.org/OTA/2003/05""
           xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" 
           xsi:schemaLocation=""http://www.opentravel.org/OTA/2003/05 OTA_HotelBookingRuleNotifRQ.xsd"">
           <POS>
               <Source>
                   <RequestorID ID=""" + requestorID + @""" MessagePassword=""" + messagePassword + @""" ID_Context=""" + id_context + @""">
                       <CompanyName>" + companyName + @"</CompanyName>
                   </RequestorID>
                   <BookingChannel Type=""" + bookingChannel + @""" />
               </Source>
           </POS>
           <RuleMessages HotelCode=""" + hotelCode + @""" HotelName=""" + hotelName + @""">
           " + notifications + @"</RuleMessages>
       </OTA_HotelBookingRuleNotifRQ>";

			return rq;
		}

		/// <summary>
		/// Builds an inventory count query for the date range from start to end. Both dates are
		/// inserted verbatim as the DateRange attributes, so the caller must pass them already
		/// formatted as the receiving service expects, and the order of start and end is not
		/// checked.
		/// </summary>
		public static string RetrievingInventoriesString(string start, String end)
		{
			String requestorID = HotSpiderSettings.requestorID;
			String messagePassword = HotSpiderSettings.messagePassword;
			String id_context = HotSpiderSettings.id_context;
			String companyName = HotSpiderSettings.companyName;
			String hotelCode = HotSpiderSettings.hotelCode;
			String bookingChannel = HotSpiderSettings.bookingChannel;

			// The room candidate list does not come from the settings; it is literal text in the
			// template. Querying other rooms therefore means editing this string.
			String rq =

			@"<OTA_HotelInvCountRQ PrimaryLangID=""en"" TimeStamp=""" + HotelInterfaceTools.TimeStamp() + @"""
    Target=""Production"" Version=""1.000""
    xmlns=""http://www.opentravel.org/OTA/2003/05""
    xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" 
    xsi:schemaLocation=""http://www.opentravel.org/OTA/2003/05 OTA_HotelInvCountRQ.xsd"">
    <POS>
        <Source>
            <RequestorID ID=""" + requestorID + @""" MessagePassword=""" + messagePassword + @""" ID_Context=""" + id_context + @""">
                <CompanyName>" + companyName + @"</CompanyName>
            </RequestorID>
            <BookingChannel Type=""" + bookingChannel + @""" />
        </Source>
    </POS>
    <HotelInvCountRequests>
        <HotelInvCountRequest>
            <DateRange Start=""" + start + @""" End=""" + end + @""" />
            <RoomTypeCandidates>
                <RoomTypeCandidate RoomID=""16167"" />    
                <RoomTypeCandidate RoomID=""16168"" /> 
                <RoomTypeCandidate RoomID=""16169"" />
                <RoomTypeCandidate RoomID=""16170"" />           
            </RoomTypeCandidates>
            <HotelRef HotelCode=""" + hotelCode + @""" />
        </HotelInvCountRequest>
    </HotelInvCountRequests>
</OTA_HotelInvCountRQ>";

			return rq;
		}

		/// <summary>
		/// Asks for reservations with the Undelivered selection type for the configured hotel. This
		/// is the only builder that declares Version 2.000 on its root element.
		/// </summary>
		public static string Reservation()
		{
			String requestorID = HotSpiderSettings.requestorID;
			String messagePassword = HotSpiderSettings.messagePassword;
			String id_context = HotSpiderSettings.id_context;
			String companyName = HotSpiderSettings.companyName;
			String hotelCode = HotSpiderSettings.hotelCode;
			String hotelName = HotSpiderSettings.hotelName;
			String bookingChannel = HotSpiderSettings.bookingChannel;

			// The request carries no identifiers for individual reservations, so the receiving
			// side decides which bookings count as undelivered.
			String rq =

			@"<OTA_ReadRQ PrimaryLangID=""en"" TimeStamp=""" + HotelInterfaceTools.TimeStamp() + @"""
    Target=""Production"" Version=""2.000""
    xmlns=""http://www.opentravel.org/OTA/2003/05""
    xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" 
    xsi:schemaLocation=""http://www.opentravel.org/OTA/2003/05 OTA_ReadRQ.xsd"">
    <POS>
        <Source>
            <RequestorID ID=""" + requestorID + @""" MessagePassword=""" + messagePassword + @""" ID_Context=""" + id_context + @""">
                <CompanyName>" + companyName + @"</CompanyName>
            </RequestorID>
            <BookingChannel Type=""" + bookingChannel + @""" />
        </Source>
    </POS>
    <ReadRequests>
        <HotelReadRequest HotelCode=""" + hotelCode + @""" HotelName=""" + hotelName + @""">
            <SelectionCriteria SelectionType=""Undelivered"" />
        </HotelReadRequest>
    </ReadRequests>
</OTA_ReadRQ>";

			return rq;
		}

		/// <summary>
		/// Asks for the hotel's descriptive info, with SendGuestRooms set to true so that guest
		/// room details are included in the reply.
		/// </summary>
		public static string Rooms()
		{
			String requestorID = HotSpiderSettings.requestorID;
			String messagePassword = HotSpiderSettings.messagePassword;
			String id_context = HotSpiderSettings.id_context;
			String companyName = HotSpiderSettings.companyName;
			String hotelCode = HotSpiderSettings.hotelCode;
			String hotelName = HotSpiderSettings.hotelName;
			String bookingChannel = HotSpiderSettings.bookingChannel;

			// The only variable parts are the settings values and the timestamp, so two calls
			// differ only in TimeStamp unless the settings change between them.
			String rq =

			@"<OTA_HotelDescriptiveInfoRQ PrimaryLangID=""en"" TimeStamp=""" + HotelInterfaceTools.TimeStamp() + @"""
    Target=""Production"" Version=""1.000""
    xmlns=""http://www.opentravel.org/OTA/2003/05""
    xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" 
    xsi:schemaLocation=""http://www.opentravel.org/OTA/2003/05 OTA_HotelDescriptiveInfoRQ.xsd"">
    <POS>
        <Source>
            <RequestorID ID=""" + requestorID + @""" MessagePassword=""" + messagePassword + @""" ID_Context=""" + id_context + @""">
                <CompanyName>" + companyName + @"</CompanyName>
            </RequestorID>
            <BookingChannel Type=""" + bookingChannel + @""" />
        </Source>
    </POS>
    <HotelDescriptiveInfos>
        <HotelDescriptiveInfo HotelCode=""" + hotelCode + @""" HotelName=""" + hotelName + @""">
            <FacilityInfo SendGuestRooms=""true"" />
        </HotelDescriptiveInfo>
    </HotelDescriptiveInfos>
</OTA_HotelDescriptiveInfoRQ>";

			return rq;
		}

		/// <summary>
		/// Asks for rate plans by naming the configured hotel in a single HotelRef inside one
		/// RatePlan element, with no date range or rate plan filter.
		/// </summary>
		public static string RatePlans()
		{
			String requestorID = HotSpiderSettings.requestorID;
			String messagePassword = HotSpiderSettings.messagePassword;
			String id_context = HotSpiderSettings.id_context;
			String companyName = HotSpiderSettings.companyName;
			String hotelCode = HotSpiderSettings.hotelCode;
			String hotelName = HotSpiderSettings.hotelName;
			String bookingChannel = HotSpiderSettings.bookingChannel;

			// The root element is OTA_HotelRatePlanRQ, and the hotel reference is an empty element
			// that carries only the code and name attributes.
			String rq =

			@"<OTA_HotelRatePlanRQ PrimaryLangID=""en"" TimeStamp=""" + HotelInterfaceTools.TimeStamp() + @"""
    Target=""Production"" Version=""1.000""
    xmlns=""http://www.opentravel.org/OTA/2003/05""
    xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" 
    xsi:schemaLocation=""http://www.opentravel.org/OTA/2003/05 OTA_HotelRatePlanRQ.xsd"">
    <POS>
        <Source>
            <RequestorID ID=""" + requestorID + @""" MessagePassword=""" + messagePassword + @""" ID_Context=""" + id_context + @""">
                <CompanyName>" + companyName + @"</CompanyName>
            </RequestorID>
            <BookingChannel Type=""" + bookingChannel + @""" />
        </Source>
    </POS>
    <RatePlans>
        <RatePlan>
            <HotelRef HotelCode=""" + hotelCode + @""" HotelName=""" + hotelName + @""" />
        </RatePlan>
    </RatePlans>
</OTA_HotelRatePlanRQ>";

			return rq;
		}
	}
}
