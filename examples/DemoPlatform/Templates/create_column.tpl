{path::[name]} <column_type> {prop::Nullable?NULL:NOT NULL}
##column_type
{prop::DataType}{prop::DataType==const::text_type?({prop::Size})}
