EMBEDDED {path::name}
