<?xml version="1.0" encoding="utf-8"?>
<!-- Rest: each room, rate and date becomes an OTA RuleMessage with its length of stay and restriction. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" omit-xml-declaration="yes" indent="yes" />
  <xsl:template match="/Restrictions">
    <xsl:for-each select="Restriction">
      <xsl:variable name="date" select="concat(substring(datum, 7, 4), '-', substring(datum, 4, 2), '-', substring(datum, 1, 2))" />
      <RuleMessage>
        <StatusApplicationControl Start="{$date}" End="{$date}" InvTypeCode="{typecode}" InvCode="{typ}" RatePlanCode="{preiscode}" />
        <BookingRules>
          <BookingRule>
            <LengthsOfStay>
              <LengthOfStay MinMaxMessageType="{los}" Time="{dauer}" TimeUnit="Day" />
            </LengthsOfStay>
            <RestrictionStatus Restriction="{einschraenkung}" Status="{statusr}" />
          </BookingRule>
        </BookingRules>
      </RuleMessage>
    </xsl:for-each>
  </xsl:template>
</xsl:stylesheet>
