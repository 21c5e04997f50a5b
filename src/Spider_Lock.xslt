<?xml version="1.0" encoding="utf-8"?>
<!-- Lock: each locked room and date becomes an OTA Inventory with a count of 0. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" omit-xml-declaration="yes" indent="yes" />
  <xsl:template match="/Rooms">
    <xsl:for-each select="Room">
      <xsl:variable name="date" select="concat(substring(datum, 7, 4), '-', substring(datum, 4, 2), '-', substring(datum, 1, 2))" />
      <Inventory>
        <StatusApplicationControl Start="{$date}" End="{$date}" InvTypeCode="{typecode}" InvCode="{typ}" />
        <InvCounts>
          <InvCount CountType="2" Count="0" />
        </InvCounts>
      </Inventory>
    </xsl:for-each>
  </xsl:template>
</xsl:stylesheet>
