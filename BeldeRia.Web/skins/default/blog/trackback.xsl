<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" />
  <xsl:template match="/response">
    <html>
      <head>
        <title>引用 - <xsl:value-of select="rss/channel/title" /></title>
        <link rel="stylesheet" type="text/css" href="/{$skinpath}/style.css" />
      </head>
      <body>
        <xsl:choose>
          <xsl:when test="error = 0">
            <h2><a href="{rss/channel/link}"><xsl:value-of select="rss/channel/title" /></a></h2>
            <p><xsl:value-of select="rss/channel/description" /></p>
            <xsl:for-each select="rss/channel/item">
              <div class="post">
                <h3><a href="{link}"><xsl:value-of select="title" /></a></h3>
                <p><xsl:value-of select="description" /></p>
              </div>
            </xsl:for-each>
          </xsl:when>
          <xsl:otherwise>
            <p><xsl:value-of select="message" /></p>
          </xsl:otherwise>
        </xsl:choose>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
