<?xml version="1.0" encoding="utf-8"?>
<!-- Rate: each room, rate and date becomes an OTA RatePlan with one Rate and its price per guest count. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" omit-xml-declaration="yes" indent="yes" />
  <xsl:template match="/Rates">
    <xsl:for-each select="Rate">
      <xsl:variable name="date" select="concat(substring(datum, 7, 4), '-', substring(datum, 4, 2), '-', substring(datum, 1, 2))" />
      <RatePlan RatePlanCode="{preiscode}">
        <Rates>
          <Rate Start="{$date}" End="{$date}" InvTypeCode="{typecode}" InvCode="{typ}" InvType="{invtype}" RateTier="{preisschicht}" Status="{statusp}">
            <BaseByGuestAmts>
              <BaseByGuestAmt AmountAfterTax="{preis}" DecimalPlaces="{deci}" CurrencyCode="{waehrung}" NumberOfGuests="{gaesteanzahl}" AgeQualifyingCode="{alterscode}" />
            </BaseByGuestAmts>
          </Rate>
        </Rates>
      </RatePlan>
    </xsl:for-each>
  </xsl:template>
</xsl:stylesheet>
